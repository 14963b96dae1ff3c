/*
 * Drives a Unity UI component through five ordered lifecycle states, numbered 0 to 4 from invalid
 * up to focused. Each public lifecycle call names a target state and hands it to ChangeState.
 * ChangeState walks one state at a time toward that target, runs the protected transition for
 * every step, and stores the target only at the end. Each transition calls an overridable On hook.
 * Showing and hiding also toggle the GameObject and, optionally, the manager's occlusion; opening
 * and closing log page traces; and the last step down destroys the GameObject. Most public calls
 * also time themselves and report the duration to a performance tracer.
 */
using UnityEngine;
using UI;

namespace UI
{
    public class UIControler : MonoBehaviour
    {
        /// <summary>
        /// Lifecycle state of this component; it starts at STATES_INVALID, so the first Create runs
        /// only the creation step.
        /// </summary>
        public UIControler.States _state = new UIControler.States();

        /// <summary>
        /// Holds the current state as a plain int; the order of the constants matters because
        /// ChangeState compares states numerically and steps by one.
        /// </summary>
        public class States
        {
            public const int STATES_INVALID = 0;
            public const int STATES_UNSETUPED = 1;
            public const int STATES_SETUPED = 2;
            public const int STATES_DISPALYED = 3;
            public const int STATES_FOCUSED = 4;

            public States()
            {
                _state = STATES_INVALID;
            }

            private int _state;
            public int currentState
            {
                get { return _state; }
            }

            public bool isStatesInvalid
            {
                get { return _state == STATES_INVALID; }
            }

            public bool isStatesUnsetuped
            {
                get { return _state == STATES_UNSETUPED; }
            }

            public bool isStatesSetuped
            {
                get { return _state == STATES_SETUPED; }
            }

            public bool isStatesDisplayed
            {
                get { return _state == STATES_DISPALYED; }
            }

            public bool isStatesFocused
            {
                get { return _state == STATES_FOCUSED; }
            }

            /// <summary>
            /// Stores any int without checking; ChangeState calls it only after every step has run.
            /// </summary>
            public void SetState(int state)
            {
                _state = state;
            }
        };

        public class UIParameter { };

        /// <summary>
        /// Extra data passed along when the open-page trace is written.
        /// </summary>
        protected string _biParameter;

#region public functions

        /// <summary>
        /// Moves to STATES_UNSETUPED from wherever the component is; from INVALID that runs
        /// _Create, while from a higher state it steps down through the close-side transitions
        /// instead. The elapsed real time is reported under the concrete type name.
        /// </summary>
        public void Create(UIParameter orgParam = null)
        {
            var beginTime = Time.realtimeSinceStartup;
            ChangeState(States.STATES_UNSETUPED, orgParam);
            var currentTime = Time.realtimeSinceStartup;
            ClientPerformanceTracer.TraceTimeCreateUI(GetType().ToString(), currentTime-beginTime);
        }

        public void Open(UIParameter orgParam = null)
        {
            var beginTime = Time.realtimeSinceStartup;
            ChangeState(States.STATES_SETUPED, orgParam);
            var currentTime = Time.realtimeSinceStartup;
            ClientPerformanceTracer.TraceTimeOpenUI(GetType().ToString(), currentTime-beginTime);
        }

        public void Show(UIParameter orgParam = null)
        {
            var beginTime = Time.realtimeSinceStartup;
            ChangeState(States.STATES_DISPALYED, orgParam);
            var currentTime = Time.realtimeSinceStartup;
            ClientPerformanceTracer.TraceTimeShowUI(GetType().ToString(), currentTime-beginTime);
        }

        /// <summary>
        /// Focus changes go through the same stepping but report no timing.
        /// </summary>
        public void Focus(UIParameter orgParam = null)
        {
            ChangeState(States.STATES_FOCUSED, orgParam);
        }

        public void LoseFocus(UIParameter orgParam = null)
        {
            ChangeState(States.STATES_DISPALYED, orgParam);
        }

        /// <summary>
        /// From focused, this target of STATES_SETUPED makes ChangeState run _LoseFocus before
        /// _Hide.
        /// </summary>
        public void Hide(UIParameter orgParam = null)
        {
            var beginTime = Time.realtimeSinceStartup;
            ChangeState(States.STATES_SETUPED, orgParam);
            var currentTime = Time.realtimeSinceStartup;
            ClientPerformanceTracer.TraceTimeHideUI(GetType().ToString(), currentTime-beginTime);
        }

        public void Close(UIParameter orgParam = null)
        {
            var beginTime = Time.realtimeSinceStartup;
            ChangeState(States.STATES_UNSETUPED, orgParam);
            var currentTime = Time.realtimeSinceStartup;
            ClientPerformanceTracer.TraceTimeCloseUI(GetType().ToString(), currentTime-beginTime);
        }

        public void Destroy(UIParameter orgParam = null)
        {
            var beginTime = Time.realtimeSinceStartup;
            ChangeState(States.STATES_INVALID, orgParam);
            var currentTime = Time.realtimeSinceStartup;
            ClientPerformanceTracer.TraceTimeDestroyUI(GetType().ToString(), currentTime-beginTime);
        }

        /// <summary>
        /// A target equal to the current state does nothing; otherwise each state passed is left
        /// through exactly one transition. Going up from 0 to 3 runs the steps for idx 0, 1 and 2,
        /// that is _Create, _Open and _Show. Going down from 4 to 2 runs idx 4 and 3, that is
        /// _LoseFocus and _Hide. Targets must lie within 0 to 4, because for other values the
        /// getters return null and invoking that throws.
        /// </summary>
        public void ChangeState(int newState, UIParameter orgParam = null)
        {
            if (newState == _state.currentState)
            {
                return;
            }
            if (newState > _state.currentState)
            {
                for (int idx = _state.currentState; idx < newState; ++idx)
                {
                    var pFunc = _GetOutStateFunction_2Invalid(idx);
                    pFunc(orgParam);
                }
            }
            else
            {
                for (int idx = _state.currentState; idx > newState; --idx)
                {
                    var pFunc = _GetOutStateFunction_2Focus(idx);
                    pFunc(orgParam);
                }
            }
            // Set only after all steps finish, so if a hook throws midway the stored state keeps
            // its old value even though earlier steps already ran.
            _state.SetState(newState);
        }
        #endregion
        #region internal functions----[Invalid]<->[Unsetuped]<->[Setuped]<->[displayed]<->[focused]
        //Function pointer for single linkted process
        protected System.Action<UIParameter> _GetOutStateFunction_2Invalid(int fromState)
        {
            // Maps the state being left on the way up to its transition; STATES_FOCUSED has no
            // upward step and yields null.
            switch (fromState)
            {
                case States.STATES_INVALID: return _Create;
                case States.STATES_UNSETUPED: return _Open;
                case States.STATES_SETUPED: return _Show;
                case States.STATES_DISPALYED: return _Focus;
                default: return null;
            }
        }

        //Function pointer for single linkted process
        protected System.Action<UIParameter> _GetOutStateFunction_2Focus(int fromState)
        {
            // Maps the state being left on the way down; STATES_INVALID has no downward step and
            // yields null.
            switch (fromState)
            {
                case States.STATES_UNSETUPED: return _Destory;
                case States.STATES_SETUPED: return _Close;
                case States.STATES_DISPALYED: return _Hide;
                case States.STATES_FOCUSED: return _LoseFocus;
                default: return null;
            }
        }


        //invalid-> unsetuped
        protected void _Create(UIParameter orgParam)
        {
            OnCreate(orgParam);
            // OnInit never receives the caller's parameter.
            OnInit(null);   // 只在Create时做初始化
        }

        /// <summary>
        /// Excluded from Unity serialization; it is set on each open and cleared on close.
        /// </summary>
        [System.NonSerialized]
        public System.Boolean isAutoOpen = false;

        //unsetuped->Setuped
        protected virtual void _Open(UIParameter orgParam)
        {
            // Read before OnOpen, so both the hook and the trace see the manager's current
            // auto-open flag.
            isAutoOpen = UIManager.inst.AutoOpen;
            OnOpen(orgParam);
			OperationTrace.TraceOpenPage(gameObject.name, isAutoOpen, _biParameter);
        }
        /// <summary>
        /// Serialized by Unity; when true, showing and hiding switch the manager's occlusion on and
        /// off, so it must not change while the component is displayed or the two calls won't pair
        /// up.
        /// </summary>
        public System.Boolean isOcclusive = false;

        //Setuped->displayed
        protected virtual void _Show(UIParameter orgParam)
        {
            // Occlusion is turned on before the object is activated and before OnShow runs.
            if (isOcclusive)
            {
                UIManager.inst.SetOcclusion(true);
            }

            gameObject.SetActive(true);
            OnShow(orgParam);
        }

        //Displayed->focused
        protected void _Focus(UIParameter orgParam)
        {
            OnFocus(orgParam);
        }

        //Focused->displayed
        protected void _LoseFocus(UIParameter orgParam)
        {
            OnLoseFocus(orgParam);
        }

        //Displayed->setuped
        protected virtual void _Hide(UIParameter orgParam)
        {
            if (isOcclusive)
            {
                UIManager.inst.SetOcclusion(false);
            }
            // OnHide runs while the GameObject is still active; the object is deactivated only
            // afterwards.
            OnHide(orgParam);
            gameObject.SetActive(false);
        }

        //Setuped->unsetuped
        protected virtual void _Close(UIParameter orgParam)
        {
            OnClose(orgParam);
            OperationTrace.TraceClosePage(gameObject.name, isAutoOpen);
            // Cleared after the close trace has used it.
            isAutoOpen = false;
        }

        //Unsetuped->Invalid
        protected void _Destory(UIParameter orgParam)
		{
			OnFinalize(orgParam);
			// Unity defers Destroy until after the current update loop, so ChangeState still
			// finishes and records STATES_INVALID.
			GameObject.Destroy(gameObject);
		}
        #endregion
        #region virtual function need to be implemented in derived class
        /// <summary>
        /// Empty hooks for subclasses; each is called from exactly one transition step, and OnInit
        /// is called right after OnCreate.
        /// </summary>
        public virtual void OnInit(UIParameter orgParam = null){}
        public virtual void OnCreate(UIParameter orgParam = null){}
        public virtual void OnOpen(UIParameter orgParam = null){}
		public virtual void OnShow(UIParameter orgParam = null){}
		public virtual void OnFocus(UIParameter orgParam = null){}
		public virtual void OnLoseFocus(UIParameter orgParam = null){}
		public virtual void OnHide(UIParameter orgParam = null){}
		public virtual void OnClose(UIParameter orgParam = null){}
		public virtual void OnFinalize(UIParameter orgParam = null){}
        #endregion
    }
}
