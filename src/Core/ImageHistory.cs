/*
 * Keeps a linear undo/redo history of parameter sets, with the current set held outside both
 * stacks. Commit with update true pushes the old current set onto the undo stack and empties redo.
 * Commit with update false swaps the current set without recording a step. Undo and Redo push the
 * current set onto the opposite stack, take the top of their own stack, and flag its TMOIndex
 * parameter so the next render tone-maps again. Dispose frees the bitmap cached on the current set
 * and on each set still in either stack.
 */
using System;
using System.Collections.Generic;

namespace Core
{
    public class ImageHistory : IDisposable
    {
        /// <summary>
        /// Null until the first Commit; Undo and Redo skip pushing it while it is null.
        /// </summary>
        private DicomImport.ParameterSet current;
        private Stack<DicomImport.ParameterSet> undoStack;
        private Stack<DicomImport.ParameterSet> redoStack;
        private Object state;

        /// <summary>
        /// Draining with Pop leaves both stacks empty. The current set itself stays referenced
        /// after its bitmap is freed through CurrentImage.
        /// </summary>
        public void Dispose()
        {
            if (CurrentImage != null)
            {
                CurrentImage.Dispose();
            }
            while (undoStack.Count > 0)
            {
                DicomImport.ParameterSet adjusters = undoStack.Pop();
                if (adjusters.CachedPreview != null)
                {
                    (adjusters.CachedPreview as System.Drawing.Bitmap).Dispose();
                }
            }
            while (redoStack.Count > 0)
            {
                DicomImport.ParameterSet adjusters = redoStack.Pop();
                if (adjusters.CachedPreview != null)
                {
                    (adjusters.CachedPreview as System.Drawing.Bitmap).Dispose();
                }
            }
        }

        public ImageHistory()
        {
            current = null;
            undoStack = new Stack<DicomImport.ParameterSet>();
            redoStack = new Stack<DicomImport.ParameterSet>();
        }

        public DicomImport.ParameterSet Current
        {
            get
            {
                return current;
            }
        }

        public System.Drawing.Bitmap CurrentImage
        {
            get
            {
                // Returns null rather than throwing when there is no set, no cached preview, or a
                // cached object that is not a Bitmap.
                if (current == null || current.CachedPreview == null)
                    return null;
                if (!(current.CachedPreview is System.Drawing.Bitmap))
                    return null;
                return current.CachedPreview as System.Drawing.Bitmap;
            }
        }

        /// <summary>
        /// Stack.ToArray yields the most recent step first, so index 0 is what the next Undo
        /// restores.
        /// </summary>
        public DicomImport.ParameterSet[] UndoItems()
        {
            return undoStack.ToArray();
        }
        public bool CanUndo()
        {
            return undoStack.Count > 0;
        }

        public int UndoCount()
        {
            return undoStack.Count;
        }

        public DicomImport.ParameterSet[] RedoItems()
        {
            return redoStack.ToArray();
        }
        public bool CanRedo()
        {
            return redoStack.Count > 0;
        }

        public int RedoCount()
        {
            return redoStack.Count;
        }

        /// <summary>
        /// Each step is a full Undo, and steps past the stack's depth do nothing. For example,
        /// UndoSteps(5) with 2 entries moves back 2.
        /// </summary>
        public void UndoSteps(int steps)
        {
            if (steps < 1)
                return;
            for (int i = 0; i < steps; i++)
            {
                Undo();
            }
        }

        public void Undo()
        {
            if (undoStack.Count > 0)
            {
                if (current != null)
                {
                    redoStack.Push(current);
                }
                DicomImport.ParameterSet adjusters = undoStack.Pop();
                // GetParameter throws if the set has no TMOIndex entry. Setting NeedsUpdate makes
                // ApplySettings re-run tone mapping for the restored set instead of keeping the
                // pixels from the last one.
                adjusters.GetParameter("TMOIndex").NeedsUpdate = true;
                current = adjusters;
            }
        }

        public void RedoSteps(int steps)
        {
            if (steps < 1)
                return;
            for (int i = 0; i < steps; i++)
            {
                Redo();
            }
        }

        public void Redo()
        {
            if (redoStack.Count > 0)
            {
                if (current != null)
                {
                    undoStack.Push(current);
                }
                DicomImport.ParameterSet adjusters = redoStack.Pop();
                adjusters.GetParameter("TMOIndex").NeedsUpdate = true;
                current = adjusters;
            }
        }

        public void Commit(DicomImport.ParameterSet adjusters, bool update)
        {
            if (update)
            {
                // A new recorded step discards the redo branch, keeping the history linear.
                redoStack.Clear();
                if (current != null)
                {
                    undoStack.Push(current);
                }
            }
            // The set is stored by reference, so later edits to the same object also change what
            // this step holds.
            current = adjusters;
        }
    }
}
