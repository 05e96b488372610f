/*
 * Holds Width × Height floats split across native chunks of 1,048,576 floats (4 MiB) each, with
 * the last chunk taking the remainder. The indexer maps a flat index to a chunk and an offset.
 * Dispose repeats the same size sequence so it can pass each chunk's length back to FreeMemory.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Core;

namespace Metadata
{
	public class ChunkedFloatBuffer :IDisposable
	{
		static readonly UInt64 ChunkLength = 1024*1024;
		static readonly UInt64 ChunkBytes = ChunkLength*4;
		readonly UInt64 totalBytes;

		protected int Width;
		protected int Height;
		List<IntPtr> chunks = new List<IntPtr>();

		public ChunkedFloatBuffer(int Width, int Height)
		{
			this.Width = Width;
			this.Height = Height;

			totalBytes = (UInt64) Width * (UInt64) Height * 4;

			UInt64 i = 0;

			while ( i < totalBytes ) 
			{
				// Example: 1000 × 2000 floats is 8,000,000 bytes, split into chunks of 4,194,304
				// and 3,805,696 bytes.
				UInt64 n = (i+ChunkBytes < totalBytes)? ChunkBytes : (totalBytes-i);
				i += n;

				IntPtr q = NativeMemory.AllocateMemory(n);
				chunks.Add (q);
			}
		}
		
		internal int GetWidth()
		{
			 return Width ;
		}

		internal int GetHeight()
		{
			 return Height;
		}

		internal int GetCount()
		{
			 return Width * Height ;
		}

		public void Dispose()
		{
			UInt64 i = 0;
			int m = 0;
			while ( i < totalBytes ) 
			{
				UInt64 n = (i+ChunkBytes < totalBytes)? ChunkBytes : (totalBytes-i);
				i += n;

				NativeMemory.FreeMemory(chunks [ m++ ], n);
			}
		}


		/// <summary>
		/// The buffer is split into chunks of ChunkLength floats;
		/// the index is first mapped to its chunk, then to the offset inside it
		/// </summary>
		public unsafe float this[int arrayIndex]
		{
			get
			{
				// Indexes at or past the end read as 0, and writes to them are ignored.
				if (arrayIndex  >= Width*Height) return 0;
				int g = 0;
				int y = 0;
				// Steps one whole chunk per pass, so the cost grows with the chunk number. Index
				// 1,500,000 ends in chunk 1 at offset 451,424, and index 1,048,575 stays in chunk
				// 0.
				while (g <= arrayIndex - (int) ChunkLength)
				{
					long n = (g+ (int) ChunkLength < this.GetCount()) ? (int)ChunkLength : this.GetCount()-g;
					g += (int) n;
					y++;
				}
				float* f = (float*) chunks[y].ToPointer();
				return f[arrayIndex-g];
			}
			set
			{
				if (arrayIndex  >= Width*Height) return;
				int g = 0;
				int y = 0;
				while (g <= arrayIndex - (int) ChunkLength)
				{
					long n = (g+ (int) ChunkLength < this.GetCount()) ? (int)ChunkLength : this.GetCount()-g;
					g += (int) n;
					y++;
				}
				float* f = (float*) chunks[y].ToPointer();
				f[arrayIndex-g] = value;
			}
		}

		// Computationally intensive
		public float this[int x, int y]
		{
			get { return this[x + y * Width]; }
			set { this[x + y * Width] = value; }
		}
	} // ChunkedFloatBuffer
} // namespace
