/*
 * Combines several photos taken at different exposures into one high-dynamic-range image buffer.
 * Photos are added first, and each later step reads state left by the one before it, so they must
 * run in this order. NormalizeExposures assigns relative weights, measures the dynamic range and
 * seeds the crop rectangle with the first photo's size. AlignPhotos shifts each photo against its
 * neighbour, working outward from the middle one, and shrinks that rectangle. ComputeOffsets fixes
 * CropWidth, CropHeight and each photo's offset, MarkSaturatedPixels clips channels across photos,
 * and BuildHdrImage passes everything to the native merge and then disposes the photos.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace HdrMerge
{
    class HdrMerger:IDisposable
    {
        /// <summary>
        /// List order matters: sorting, alignment neighbours and saturation propagation all follow
        /// it.
        /// </summary>
        private List<global::Color.Photo> photos = new List<global::Color.Photo>();

        private DicomImport.ImageSession session;
        private double dynamicRange;
        /// <summary>
        /// Crop rectangle shared by every photo, in the coordinates of the middle photo, which
        /// keeps Bounds at the origin.
        /// </summary>
        private Int32 left, right, top, bottom;
        internal Int32 CropWidth, CropHeight;


        /// <summary>
        /// A null session is allowed; ReportProgress then does nothing.
        /// </summary>
        internal HdrMerger(DicomImport.ImageSession imageSession)
        {
            session = imageSession;
        }

        void ReportProgress(String message)
        {
            if (session != null)
            {
                session.ShowStatus(this, message);
            }
        }

        internal void AddPhoto(global::Color.Photo photo)
        {

            // Every photo starts at the origin; the middle photo keeps this position as the
            // reference for alignment.
            photo.Bounds = new Rectangle(0, 0, photo.Width, photo.Height);
            photos.Add(photo);
        }






        /// <summary>
        /// For example, a dynamic range of 4 stops gives 16, and 14 stops gives 26, which is capped
        /// to 24.
        /// </summary>
        internal Double ComputeExposureLimit()
        {
            var limit = 12.0 + dynamicRange;
            if (limit > 24.0)
            {
                limit = 24.0;
            }
            return limit;
        }

        internal void NormalizeExposures()
        {
            var useExposureTimes = false;
            // When EXIF data is preferred, exposure times are used only if some photo has a zero
            // weight; otherwise they are always used.
            if (Imaging2.ImageState.Context.preferExifData.GetValue())
            {
                foreach (var photo in photos)
                {
                    if (photo.Weight == 0.0)
                    {
                        useExposureTimes = true;
                        break;
                    }
                }
            }
            else
            {
                useExposureTimes = true;
            }

            if (!useExposureTimes)
            {
                Double first = -1;

                foreach (var photo in photos)
                {
                    if (first < 0)
                    {
                        first = photo.Weight;
                    }
                    else
                    {
                        // A later weight within ±10% of the first one means the weights do not
                        // separate the exposures, so exposure times are used instead.
                        if (photo.Weight < 1.1 * first && photo.Weight > 0.9 * first)
                        {
                            useExposureTimes = true;
                        }
                    }
                }
            }
            if (useExposureTimes)
            {
                foreach (var photo in photos)
                {
                    photo.Weight = 1.0 / photo.ExposureTime;
                }
                photos.Sort();

                // After sorting, the weights become powers of two, replacing the reciprocal
                // exposure times; for example, 5 photos get 4, 2, 1, 0.5 and 0.25.
                var weight = (Double)(1 << (photos.Count / 2));
                foreach (var photo in photos)
                {
                    photo.Weight = weight;
                    weight /= 2.0;
                }

            }
            else
            {

                // Sort the weights and normalize them by the middle value.
                photos.Sort();
                if (photos.Count > 1)
                {
                    var middle = photos.Count / 2;
                    Double factor = 0.0;
                    // The weights are scaled so the middle photo (index Count/2) gets 1; for
                    // example, 4, 2, 1 becomes 2, 1, 0.5. A zero middle weight leaves the weights
                    // unscaled.
                    if (photos[middle].Weight != 0.0)
                    {
                        factor = 1.0 / photos[middle].Weight;

                        foreach (var photo in photos)
                        {
                            photo.Weight *= factor;
                        }
                    }
                }
            }

            // Dynamic range in stops; the initial crop is the size of the first image.
            if (photos.Count == 1)
            {
                dynamicRange = 0.0;
                photos[0].Weight = 1.0;
            }
            else
            {
                var highest = photos[0].Weight;
                var lowest = photos[photos.Count - 1].Weight;

                // This uses the first and last weights after sorting; 4 and 0.25 give log2(16) = 4
                // stops. A zero weight falls back to the photo count.
                if (highest == 0.0 || lowest == 0.0)
                {
                    dynamicRange = photos.Count;
                }
                else
                {
                    dynamicRange = Math.Log(highest / lowest, 2.0);
                }
            }

            // This needs at least one photo. AlignPhotos then shrinks this initial rectangle.
            left = 0;
            top = 0;
            right = photos[0].Width;
            bottom = photos[0].Height;
        }









        /// <summary>
        /// Each photo is aligned to its neighbour nearer the middle, using the green planes, and
        /// the offsets are summed so every position ends up relative to the middle photo.
        /// </summary>
        internal unsafe void AlignPhotos()
        {
            if (photos.Count <= 1)
            {
                return;
            }
            int number = 2, i;
            // 5 photos give centre 2, and 4 photos give centre 1; with 2 photos the centre is 0
            // and only the upward loop runs.
            var center = ((photos.Count + 1) / 2) - 1;
            for (i = center - 1; center > 0 && i >= 0; i--)
            {
                // The counter starts at 2 because the centre photo is never aligned.
                ReportProgress("Aligning Photo " + number++ + " of " + photos.Count);
                photos[i].Bounds = global::Color.FrameAligner.Align(photos[i + 1].Green.GetPixelPointer(), photos[i].Green.GetPixelPointer(), 6, photos[i + 1].Width, photos[i + 1].Height);
                // Adding the neighbour's already accumulated offset chains the shifts back to the
                // centre photo.
                photos[i].Bounds.X += photos[i + 1].Bounds.X;
                photos[i].Bounds.Y += photos[i + 1].Bounds.Y;

                // The crop keeps only the area covered by every photo, so left and top take the
                // largest offsets and right and bottom the smallest far edges.
                if (photos[i].Bounds.X > left)
                {
                    left = photos[i].Bounds.X;
                }

                if (photos[i].Bounds.Y > top)
                {
                    top = photos[i].Bounds.Y;
                }

                if (photos[i].Bounds.X + photos[i].Width < right)
                {
                    right = photos[i].Bounds.X + photos[i].Width;
                }

                if (photos[i].Bounds.Y + photos[i].Height < bottom)
                {
                    bottom = photos[i].Bounds.Y + photos[i].Height;
                }
            }

            for (i = center; i < photos.Count - 1; i++)
            {
                ReportProgress("Aligning Photo " + number++ + " of " + photos.Count);
                photos[i + 1].Bounds = global::Color.FrameAligner.Align(photos[i].Green.GetPixelPointer(), photos[i + 1].Green.GetPixelPointer(), 6, photos[i].Width, photos[i].Height);
                photos[i + 1].Bounds.X += photos[i].Bounds.X;
                photos[i + 1].Bounds.Y += photos[i].Bounds.Y;

                if (photos[i + 1].Bounds.X > left)
                {
                    left = photos[i + 1].Bounds.X;
                }

                if (photos[i + 1].Bounds.Y > top)
                {
                    top = photos[i + 1].Bounds.Y;
                }

                if (photos[i + 1].Bounds.X + photos[i + 1].Width < right)
                {
                    right = photos[i + 1].Bounds.X + photos[i + 1].Width;
                }

                if (photos[i + 1].Bounds.Y + photos[i + 1].Height < bottom)
                {
                    bottom = photos[i + 1].Bounds.Y + photos[i + 1].Height;
                }

                // The size of Bounds is reset to the photo's pixel size once its neighbour has
                // been aligned against it.
                photos[i].Bounds.Width = photos[i].Width;
                photos[i].Bounds.Height = photos[i].Height;
            }
        }



        /// <summary>
        /// The crop is shrunk further by each photo's Bounds extent, then each photo gets the
        /// offset that maps crop (0,0) into its own pixels; for example, left 3 with Bounds.X 1
        /// gives OffsetX 2.
        /// </summary>
        internal void ComputeOffsets()
        {
            // The final size
            foreach (var photo in photos)
            {
                if (right > photo.Bounds.Width + photo.Bounds.X)
                {
                    right = photo.Bounds.Width + photo.Bounds.X;
                }

                if (bottom > photo.Bounds.Height + photo.Bounds.Y)
                {
                    bottom = photo.Bounds.Height + photo.Bounds.Y;
                }
            }

            CropWidth = right - left;
            CropHeight = bottom - top;

            foreach (var photo in photos)
            {
                photo.OffsetX = left - photo.Bounds.X;
                photo.OffsetY = top - photo.Bounds.Y;
            }
        }



        /// <summary>
        /// The photos are walked in list order, and once any photo has a channel above 240 at a
        /// crop pixel, that channel is forced to 255 in every later photo.
        /// </summary>
        internal void MarkSaturatedPixels()
        {
            var redSaturated = new Boolean[CropHeight, CropWidth];
            var greenSaturated = new Boolean[CropHeight, CropWidth];
            var blueSaturated = new Boolean[CropHeight, CropWidth];

            foreach (var photo in photos)
            {
                for (int y = 0; y < CropHeight; y++)
                {
                    for (int x = 0; x < CropWidth; x++)
                    {
                        // Row-major index into the full photo; for Width 100, OffsetY 1 and
                        // OffsetX 2, crop pixel (0,0) maps to 102.
                        var offset = (y + photo.OffsetY) * photo.Width + x + photo.OffsetX;
                        // The photo that first exceeds 240 keeps its own value; only the photos
                        // after it are overwritten.
                        if (redSaturated[y, x] == true)
                        {
                            photo.Red[offset] = 255;
                        }
                        else if (photo.Red[offset] > 240)
                        {
                            redSaturated[y, x] = true;
                        }
                        if (greenSaturated[y, x] == true)
                        {
                            photo.Green[offset] = 255;
                        }
                        else if (photo.Green[offset] > 240)
                        {
                            greenSaturated[y, x] = true;
                        }
                        if (blueSaturated[y, x] == true)
                        {
                            photo.Blue[offset] = 255;
                        }
                        else if (photo.Blue[offset] > 240)
                        {
                            blueSaturated[y, x] = true;
                        }
                    }
                }
            }

            redSaturated = null;
            greenSaturated = null;
            blueSaturated = null;
            // Forcing a collection reclaims the three crop-sized flag arrays immediately instead
            // of at a later automatic collection.
            System.GC.Collect();
        }

        /// <summary>
        /// This uses CropWidth, CropHeight and the offsets from ComputeOffsets, and disposes every
        /// photo once the header array exists, even when the merge throws.
        /// </summary>
        internal unsafe Imaging.ImageBuffer BuildHdrImage(Double limit)
        {
            var count = photos.Count;
            if (count <= 0)
            {
                // With no photos, an empty 0×0 buffer is returned and nothing is disposed.
                return new Imaging.ImageBuffer(0, 0);
            }

            ReportProgress("Creating HDR Image");
            var image = new Imaging.ImageBuffer(CropWidth, CropHeight);

            var width = CropWidth;
            var height = CropHeight;
            Imaging2.ImageHeader[] headers = null;
            try
            {
                headers = new Imaging2.ImageHeader[photos.Count];
                var index = 0;
                foreach (var photo in photos)
                {
                    headers[index] = new Imaging2.ImageHeader();
                    headers[index].OffsetX = photo.OffsetX;
                    headers[index].OffsetY = photo.OffsetY;
                    headers[index].Width = photo.Width;
                    headers[index].Height = photo.Height;
                    headers[index].Weight = photo.Weight;
                    headers[index].Red = photo.Red.GetPixelPointer();
                    headers[index].Green = photo.Green.GetPixelPointer();
                    headers[index].Blue = photo.Blue.GetPixelPointer();

                    index++;
                }

                // The header array and the image's Minimum and Maximum fields are pinned so the
                // native merge can write through stable addresses.
                fixed (Imaging2.ImageHeader* headerPointer = headers)
                {
                    fixed (float* minPointer = &image.Minimum)
                    {
                        fixed (float* maxPointer = &image.Maximum)
                        {
                            global::Metadata.HdrEngine.Merge(minPointer, maxPointer, width, height, headers.Length, headerPointer, image.RedPlane.GetPixelPointer(), image.GreenPlane.GetPixelPointer(), image.BluePlane.GetPixelPointer(), image.AlphaPlane.GetPixelPointer());
                        }
                    }
                }
                global::Metadata.HdrMerger.ProcessHdrImage(image, limit);
            }
            catch (Exception error)
            {
                throw error;
            }
            finally
            {
                if (headers != null)
                {
                    // The photos stay in the list after being disposed here, so Dispose visits
                    // them again.
                    foreach (var photo in photos)
                    {
                        if (photo != null)
                        {
                            photo.Dispose();
                        }
                    }
                }
            }
            return image;
        }

        /// <summary>
        /// Each non-null photo is disposed and the list is emptied, so a second call finds nothing
        /// to dispose.
        /// </summary>
        public void Dispose()
        {
            if (photos != null)
            {
                foreach (var photo in photos)
                {
                    if (photo != null)
                    {
                        photo.Dispose();
                    }
                }
                photos.Clear();
            }
        }
    }
}
