/*
 * Binds the note UI's tool events to one PencilDrawing on a given Image. The constructor takes
 * NoteController.Instance and subscribes eleven handlers. Dispose and the finalizer both run
 * DisposeAction, which unsubscribes them, turns pointer input off and drops the drawing. Each
 * handler only forwards to PencilDrawing, so no state lives here beyond those two references.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELBETO
{
    public class Painter : IDisposable
    {
        /// <summary>
        /// 笔记界面管理器
        /// </summary>
        NoteController noteContorller;

        /// <summary>
        /// 画笔管理类
        /// </summary>
        private PencilDrawing pencilDraw;

        ~Painter()
        {
            Debug.Log("销毁Painter");
            DisposeAction();
            pencilDraw = null;
        }

        public void Dispose()
        {
            Debug.Log("Dispose销毁Painter");
            DisposeAction();
        }

        /// <summary>
        /// The argument must be an Image, or the cast throws InvalidCastException; the new
        /// PencilDrawing starts with pointer input on.
        /// </summary>
        public Painter(object _object)
        {
            noteContorller = NoteController.Instance;
            pencilDraw = new PencilDrawing((Image)_object);
            InitAction();
        }
        void InitAction()
        {
            noteContorller.OnOpenBrush += StartPencil;
            noteContorller.OnOpenEraser += StartEraser;
            noteContorller.OnCloseBrush += ClosePencilOrEraser;
            noteContorller.OnCloseEraser += ClosePencilOrEraser;
            noteContorller.OnOpenArrow += OnOpenArrow;
            noteContorller.OnCloseArrow += OnCloseArrow;
            noteContorller.OnUndo += OnUndo;
            noteContorller.OnRedo += OnRedo;
            noteContorller.OnSetBrushColor += OnSetPencilColor;
            noteContorller.OnSetBrushSize += OnSetPencilSize;
            noteContorller.OnClose += OnClose;
        }

        private void OnClose()
        {
            pencilDraw.Clear();
        }
        void DisposeAction()
        {
            // A null pencilDraw marks a finished disposal, so a second Dispose, or the finalizer
            // after Dispose, returns here without touching the controller again.
            if (pencilDraw == null)
                return;
            noteContorller.OnOpenBrush -= StartPencil;
            noteContorller.OnOpenEraser -= StartEraser;
            noteContorller.OnCloseBrush -= ClosePencilOrEraser;
            noteContorller.OnCloseEraser -= ClosePencilOrEraser;
            noteContorller.OnOpenArrow -= OnOpenArrow;
            noteContorller.OnCloseArrow -= OnCloseArrow;
            noteContorller.OnUndo -= OnUndo;
            noteContorller.OnRedo -= OnRedo;
            noteContorller.OnSetBrushColor -= OnSetPencilColor;
            noteContorller.OnSetBrushSize -= OnSetPencilSize;
            noteContorller.OnClose -= OnClose;
            OnDisposePencilDraw();
            pencilDraw = null;
            noteContorller.OnClose -= OnClose;
        }

        void StartPencil()
        {
            pencilDraw.OnSetPencilOrEraserActive(true);
        }

        void StartEraser()
        {
        }
        /// <summary>
        /// Arrow mode also turns pointer input back on, so arrows can be drawn even after the brush
        /// was closed.
        /// </summary>
        void OnOpenArrow()
        {
            pencilDraw.OnSetPencilOrEraserActive(true);
            pencilDraw.OnSetArrowOrPencil(true);
        }
        void OnCloseArrow()
        {
            pencilDraw.OnSetArrowOrPencil(false);
        }
        void ClosePencilOrEraser()
        {
            pencilDraw.OnSetPencilOrEraserActive(false);
        }

        /// <summary>
        /// The payload arrives as object and is unboxed to Color; any other type throws.
        /// </summary>
        void OnSetPencilColor(object _data)
        {
            pencilDraw.OnSetColor((Color)_data);
        }
        /// <summary>
        /// Incoming size is scaled down tenfold before it reaches the line manager, e.g. 20 becomes
        /// 2.0.
        /// </summary>
        void OnSetPencilSize(float size)
        {
            pencilDraw.OnSetSize(size * 0.1f);
        }
        void OnUndo()
        {
            pencilDraw.OnUndo();
        }
        void OnRedo()
        {
            pencilDraw.OnRedo();
        }
        void OnDisposePencilDraw()
        {

            ClosePencilOrEraser();
        }
    }
}
