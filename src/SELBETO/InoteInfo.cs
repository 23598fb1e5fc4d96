/*
 * Drives a note-taking overlay built around NoteController. NoteController is a singleton that
 * passes brush, eraser, arrow, undo and redo requests to the handlers attached to its Action
 * fields, and it keeps the list of text note panels. Open turns on the brush and notes, freezes
 * the visible UI views and sends CAM_LOCK. Close disposes the notes, sends CAM_UNLOCK and reshows
 * the frozen views. AddNote loads the note prefab and attaches a NotePanel, which can be dragged,
 * fades when the pointer leaves, and removes itself from the controller through RemoveNote when
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace SELBETO
{
    /// <summary>
    /// 用于个人注释
    /// </summary>
	public class NoteController:CommandManagerBase,ISingleton,IDisposable
	{
        /// <summary>
        /// Resolved through MonoSingletonProperty on each access instead of being cached here.
        /// </summary>
        public static NoteController Instance
        {
			get { return MonoSingletonProperty<NoteController>.Instance; }
        }

        #region MyRegion

        /// <summary>
        /// Each On... field is a single hook: the matching method calls it when it is not null and
        /// then logs, so with no handler attached a call only logs.
        /// </summary>
        public Action<object> OnSetBrushColor;
        public Action<float> OnSetBrushSize;
        public Action OnOpenBrush;
        public Action OnCloseBrush;

        public Action OnOpenEraser;
        public Action OnCloseEraser;

        public Action OnOpenArrow;
        public Action OnCloseArrow;

        public Action OnUndo;
        public Action OnRedo;
        public Action OnClose;
        /// <summary>
        /// The panel pressed last; while it is set, the next AddNote only clears it and adds
        /// nothing.
        /// </summary>
        public InoteInfo CurrentNotePanel;
		/// <summary>
		/// Gates AddNote. Open and OpenNote set it; CloseNote, Close and Clear clear it.
		/// </summary>
		bool mIsNoteSwitch = false;//注释开启状态位

        #endregion

        #region ISingletonReclaim implementation

        public void Dispose ()
		{
			MonoSingletonProperty<NoteController>.Dispose ();
		}
        #endregion
        #region ISingleton implementation

        public void OnSingletonInit ()
		{
			
		}

		#endregion

		#region MonoBehaviour implementation

		public void OnCreate ()
		{
			
		}

		/// <summary>
		/// Disabling the controller disposes its singleton through Dispose.
		/// </summary>
		void OnDisable ()
		{
			this.Dispose ();
		}

		#endregion



        #region 注释逻辑
        public List<InoteInfo> noteList = new List<InoteInfo>();

        /// <summary>
        /// SetBrushSize picks from these values by index, so the valid indices are 0 to 3.
        /// </summary>
        private float[] burshSize = new float[] { 0.2f, 0.5f, 1, 2 };
        private Color[] brushColor = new Color[] { Color.red, Color.blue, Color.black, Color.yellow };
        /// <summary>
        /// The log casts _color to Color, so a value of any other type throws after the handler has
        /// already run.
        /// </summary>
        public void SetBrushColor(object _color)
		{
            if (OnSetBrushColor != null)
            {
                OnSetBrushColor(_color);
            }
            Debug.Log("设置笔刷颜色" + (Color)_color);
        }

		/// <summary>
		/// Index 0 gives 0.2 and index 3 gives 2; an index outside 0 to 3 throws before any handler
		/// runs.
		/// </summary>
		public void SetBrushSize(int _index){
			float _size = burshSize [_index];
            if(OnSetBrushSize!=null)
            {
                OnSetBrushSize(_size);
            }
            Debug.Log("设置笔刷大小" + _size);
        }

		public void OpenBrush()
		{
            if (OnOpenBrush != null)
            {
                OnOpenBrush();
            }
            Debug.Log("打开笔刷大小");
        }

		public void CloseBrush()
		{

            if (OnCloseBrush != null)
            {
                OnCloseBrush();
            }
            Debug.Log("关闭笔刷大小");
        }

		public void OpenEraser()
		{
            if (OnOpenEraser != null)
            {
                OnOpenEraser();
            }
            Debug.Log("打开橡皮");
        }

		public void CloseEraser()
		{
            if (OnCloseEraser != null)
            {
                OnCloseEraser();
            }
            Debug.Log("关闭橡皮");
        }

		public void OpenArrow()
		{
            if (OnOpenArrow != null)
            {
                OnOpenArrow();
            }
            Debug.Log("打开箭头");
        }

		public void CloseArrow()
		{
            if (OnCloseArrow != null)
            {
                OnCloseArrow();
            }
            Debug.Log("关闭箭头");
        }

		public void Undo()
		{
            if (OnUndo != null)
            {
                OnUndo();
            }
            Debug.Log("执行撤销");
        }

		public void Redo()
		{
            if (OnRedo != null)
            {
                OnRedo();
            }
            Debug.Log("取消撤销");
        }
        #endregion

        
		public void CreateNote()
		{
			
		}

		/// <summary>
		/// Pressing a panel sets CurrentNotePanel, so the first call after that only clears the
		/// field; notes are added only while Open or OpenNote has the switch on.
		/// </summary>
		public void AddNote(Transform _parent,Vector3 _pos){
			if(CurrentNotePanel!=null){
				CurrentNotePanel = null;
				return;
			}
			if(!mIsNoteSwitch){
				return;
			}
	
			// The panel component is added here, so the prefab needs the InputField and Button_收起
			// children that NotePanel.Awake looks up.
			GameObject go = SimpleContext.Get<IResLoad> ().LoadGameObject ("Bundles/UI/ObjectShower/ModelNotePanel");
			NotePanel pa = go.AddComponent<NotePanel> ();

			noteList.Add (pa);

			go.transform.SetParent (_parent);
			// The note is placed by anchored position in the parent; the z value of _pos is
			// dropped.
			go.transform.localScale = Vector3.one;

			(go.transform as RectTransform).anchoredPosition = _pos;
		}

		/// <summary>
		/// Unknown notes are ignored, and a matching current panel is cleared so that AddNote does
		/// not treat a removed panel as current.
		/// </summary>
		public void RemoveNote(InoteInfo _note)
		{
			if(noteList.Contains(_note)){
				if(CurrentNotePanel == _note)
				{
					CurrentNotePanel = null;
				}
				noteList.Remove(_note);
			}
		}


        public void OpenNote()
        {
			Debug.Log("开启添加笔记功能");
			mIsNoteSwitch = true;

        }

        public void CloseNote()
        {
			Debug.Log("关闭添加笔记功能");
			mIsNoteSwitch = false;

        }


        public void OnSave()
        {
			MonoSingleton<ImageManager>.Instance.Capture (false);
        }

		/// <summary>
		/// Starts annotation: brush on with size 0.2 and red, text notes on, visible UI frozen, camera
		/// locked. The note list is emptied without destroying old notes.
		/// </summary>
		public void Open(){
            if (OnOpenBrush != null)
            {
                OnOpenBrush();
            }
			SetBrushSize (0);
            SetBrushColor(Color.red);
			mIsNoteSwitch = true;


			Debug.Log ("启动注释功能");

			MonoSingleton<UIManager>.Instance.FreezeCurrentShowUIViews ();

			ManagerCenter.Dispatch (Layer.Cam, "CAM_LOCK");

			noteList.Clear();
		}

		/// <summary>
		/// OnClose runs before the notes are disposed, and the camera unlock and UI reshow come
		/// last.
		/// </summary>
		public void Close(){
            if (OnClose != null)
            {
                OnClose();
            }

			Debug.Log ("关闭注释功能");

			foreach (var item in noteList) {
				// Dispose calls Destroy, which Unity carries out later in the frame, so the
				// panels' OnDestroy calls to RemoveNote come after this loop finishes.
				item.Dispose ();
			}
			noteList.Clear ();

			ManagerCenter.Dispatch (Layer.Cam, "CAM_UNLOCK");

			noteList.Clear();
			mIsNoteSwitch = false;
			MonoSingleton<UIManager>.Instance.ReShowFreezeUIViews ();

		}

	    /// <summary>
	    /// Unlike Close, this leaves the note panels in the scene and the UI views frozen; it only
	    /// empties the list, unlocks the camera and turns notes off.
	    /// </summary>
	    public void Clear(){
			if(OnClose!=null){
                OnClose();
			}
            ManagerCenter.Dispatch (Layer.Cam, "CAM_UNLOCK");
			noteList.Clear();
			mIsNoteSwitch = false;
			//Do not reshow ui
			
		}
	}

    /// <summary>
    /// A note window on a UI prefab whose input field also serves as the drag handle. The _offset
    /// value, shared by the OnDown and OnDrag handlers, keeps the grab point under the pointer.
    /// </summary>
    public class NotePanel : MonoBehaviour, InoteInfo
    {
        #region InoteInfo implementation
        string mID;
        string mContent;
        public Vector3 mPosition;
        public string ID
        {
            get
            {
                return mID;
            }

            set
            {
                mID = value;
            }
        }

        public string Content {
        	get {
        		return mContent;
        	}
        	set {
        		mContent = value;
        	}
        }

        public Vector3 Position {
        	get {
        		return mPosition;
        	}
        	set {
        		mPosition = value;
        	}
        }

        /// <summary>
        /// Reads the input field's focus; setting it to true activates the field and setting it to
        /// false deactivates it.
        /// </summary>
        public bool IsForcus
        {
            get
            {
                return InputFieldObj.isFocused;
            }
            set
            {
                if (value)
                {
                    InputFieldObj.ActivateInputField();
                }
                else
                {
                    InputFieldObj.DeactivateInputField();
                }
            }
        }

        #endregion

        private Image windowsBG;
        private RectTransform window;
        private Transform BtnClose;
        private InputField InputFieldObj;

        void Awake()
        {
            // The prefab must contain children named InputField and Button_收起, and the InputField
            // must carry an Image for the background.
            InputFieldObj = Util.FindChildTrans(gameObject, "InputField").GetComponent<InputField>();
            // 获取焦点
            InputFieldObj.ActivateInputField();
            windowsBG = InputFieldObj.GetComponent<Image>();
            Color _bgnormalColor = windowsBG.color;
            BtnClose = Util.FindChildTrans(gameObject, "Button_收起");

            window = transform as RectTransform;
            Vector2 _offset = Vector2.zero;
            UIEventListener.AddListener(InputFieldObj.gameObject, EventTriggerType.OnDown, (p) =>
            {
                // Pressing the field marks this panel as current, which turns the controller's
                // next AddNote into a reset.
                NoteController.Instance.CurrentNotePanel = this;
                UnityEngine.EventSystems.PointerEventData mouseData = (p as EventData).Eventdata as UnityEngine.EventSystems.PointerEventData;
                Vector2 localPos;
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(window.transform.parent as RectTransform, mouseData.position, mouseData.pressEventCamera, out localPos))
                {
                    float tempX = localPos.x;
                    float tempY = localPos.y;
                    // Shifts the parent-local point right by half the screen width and down by
                    // half the screen height, then clamps it to ±screen size; on a 1920 by 1080
                    // screen, local (-960, 540) becomes (0, 0).
                    Vector2 _newPos = CheckPos(tempX + Screen.width * 0.5f, tempY - Screen.height * 0.5f, new Vector2(Screen.width, Screen.height));
                    _offset.x = _newPos.x - window.anchoredPosition.x;
                    _offset.y = _newPos.y - window.anchoredPosition.y;
                }
            });

            UIEventListener.AddListener(InputFieldObj.gameObject, EventTriggerType.OnDrag, (p) =>
            {

                UnityEngine.EventSystems.PointerEventData mouseData = (p as EventData).Eventdata as UnityEngine.EventSystems.PointerEventData;
                Vector2 localPos;
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(window.transform.parent as RectTransform, mouseData.position, mouseData.pressEventCamera, out localPos))
                {
                    float tempX = localPos.x;
                    float tempY = localPos.y;
                    // Subtracting the offset stored on press moves the window with the pointer's
                    // motion instead of snapping its anchor to the pointer.
                    window.anchoredPosition = CheckPos(tempX + Screen.width * 0.5f, tempY - Screen.height * 0.5f, new Vector2(Screen.width, Screen.height)) - _offset;
                }
            });

            UIEventListener.AddListener(InputFieldObj.gameObject, EventTriggerType.OnEnter, (p) => { windowsBG.color = _bgnormalColor; });
            // Leaving the field drops the background alpha to 0.1 and keeps its colour, and
            // entering restores the colour read in Awake.
            UIEventListener.AddListener(InputFieldObj.gameObject, EventTriggerType.OnExit, (p) => { windowsBG.color = new Color(_bgnormalColor.r, _bgnormalColor.g, _bgnormalColor.b, 0.1f); });
            UIEventListener.AddListener(BtnClose.gameObject, EventTriggerType.OnClick, (p) =>
            {
                Destroy(gameObject);
            });

            InputFieldObj.onEndEdit.AddListener((string o) =>
            {
           
                // A field that is empty or holds only whitespace when editing ends causes the
                // whole panel to be destroyed.
                if (string.IsNullOrEmpty(InputFieldObj.text.Trim ()))
                {
					Destroy (gameObject);
					Debug.Log ("删除note ");
                }
                Debug.Log("创建 " + o);
            });
        }

        /// <summary>
        /// Clamps each axis to [-_range, _range], using the same rule as DragUI.CheckPos but with
        /// the range passed in.
        /// </summary>
        private Vector2 CheckPos(float x, float y, Vector2 _range)
        {
            if (x < -1 * _range.x)
            {
                x = -1 * _range.x;
            }
            else if (x > _range.x)
            {
                x = _range.x;
            }
            if (y > _range.y)
            {
                y = _range.y;
            }
            else if (y < -1 * _range.y)
            {
                y = -1 * _range.y;
            }
            return new Vector2(x, y);
        }

        void OnDestroy()
        {
            // Keeps the controller's list free of destroyed panels, whether they were removed by
            // the close button, blank text, Dispose or Close.
            NoteController.Instance.RemoveNote(this);

        }

        public void Dispose()
        {
            Destroy(gameObject);
        }
    }
}
