// The services the jobs rest on, reached through the program's own joins: ManagerCenter areas, the orbit
// camera, the registries, undo and the state machines.
using System;
using System.Collections.Generic;
using SELBETO;
using SELBETO.CameraControl;
using SELBETO.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// Every test opens a fresh PC scene and feeds "frames 30" so the scene has run before the
        /// test acts; the caller's using disposes the session, which clears all shared state.
        /// </summary>
        private static PlayerSession PcScene()
        {
            return new PlayerSession("AnatomyPCGameInstall", "AnatomyPCScene").Input("frames 30");
        }

        private static Transform Camera()
        {
            // Pitch is read from the camera's local x angle and yaw from its parent's world y
            // angle, so the parent is the pivot that these tests turn and move.
            return Host.FindByPath("CameraManage/[ 旋转相机 ]/Main Camera").transform;
        }

        // ---------------------------------------------------------------- UI area (0)

        [Fact]
        public void UiShowOfAPopupWithBackdropAndUiHideThroughManagerCenter()
        {
            using (PcScene())
            {
                ManagerCenter.Dispatch(AreaCode.UI, "UI_SHOW", "WaitPage");
                // A frame runs between each dispatch and the lookup; lookups go by the full
                // hierarchy path under the UICanvas clone.
                Host.RunFrame();
                GameObject window = Host.FindByPath("UIManager/UICanvas(Clone)/PopupRoot/WaitPage");
                GameObject backdrop = Host.FindByPath("UIManager/UICanvas(Clone)/PopupRoot/ColliderBackground");
                Assert.True(window.activeSelf);
                Assert.True(backdrop.activeSelf);
                // The backdrop must sit before the window among PopupRoot's children; Unity UI
                // draws lower sibling indexes first, so it lies behind the window.
                Assert.True(backdrop.transform.GetSiblingIndex() < window.transform.GetSiblingIndex());

                ManagerCenter.Dispatch(AreaCode.UI, "UI_HIDE", "WaitPage");
                Host.RunFrame();
                Assert.False(window.activeSelf);
                // Hiding only deactivates the window but destroys the backdrop, so the window
                // reference is checked while the backdrop path must resolve to null.
                Assert.Null(Host.FindByPath("UIManager/UICanvas(Clone)/PopupRoot/ColliderBackground"));

                // UI_UPDATE carries the view name and the data as a MessageData pair, and the data
                // reaches CurrentView without a frame being run.
                ManagerCenter.Dispatch(AreaCode.UI, "UI_UPDATE", new MessageData<object, object>("WaitPage", "data"));
                Assert.Equal("data", UIManager.Instance.CurrentView.UIData);
                ManagerCenter.Dispatch(AreaCode.UI, "UI_CLEAR");
                Host.RunFrame();
                // UI_CLEAR removes the window object itself, not only its active flag.
                Assert.Null(Host.FindByPath("UIManager/UICanvas(Clone)/PopupRoot/WaitPage"));
            }
        }

        /// <summary>
        /// Both pages set NeedBack in their constructors; BackPageB also sets Fixed, which is why
        /// it is found under FixedRoot while BackPageA sits under NormalRoot.
        /// </summary>
        public class BackPageA : UIViewBase
        {
            public BackPageA() { UIDisType.mUIViewMode = UIViewMode.NeedBack; }
        }

        public class BackPageB : UIViewBase
        {
            public BackPageB() { UIDisType.mUIViewMode = UIViewMode.NeedBack; UIDisType.mUIViewType = UIViewType.Fixed; }
        }

        [Fact]
        public void BackStackHidesThePageBelowAndShowsItAgainOnHide()
        {
            using (PcScene())
            {
                UIManager.Instance.ShowUIView<BackPageA>();
                UIManager.Instance.ShowUIView<BackPageB>();
                GameObject a = Host.FindByPath("UIManager/UICanvas(Clone)/NormalRoot/BackPageA");
                GameObject b = Host.FindByPath("UIManager/UICanvas(Clone)/FixedRoot/BackPageB");
                // Showing a second NeedBack page hides the one below it, and hiding that page
                // shows the lower one again, with no frames run in between.
                Assert.False(a.activeSelf);
                Assert.True(b.activeSelf);

                UIManager.Instance.HideUIView<BackPageB>();
                Assert.True(a.activeSelf);
                Assert.False(b.activeSelf);
            }
        }

        [Theory]
        [InlineData("UI_UPDATE", "WaitPage", "UI_UPDATE发送消息类型不匹配")]
        [InlineData("UI_SHOW", 5, "UI_SHOW发送消息类型不匹配")]
        [InlineData("UI_NOPE", "x", "没有事件代码:UIModuleManager,UI_NOPE")]
        public void UiCodesWithAWrongPayloadOrCodeOnlyWarn(string code, object message, string warning)
        {
            // UI_UPDATE with a plain string instead of a MessageData pair, UI_SHOW with an int
            // instead of a name, and an unknown code are each expected to log a warning and not
            // throw.
            using (PlayerSession session = PcScene())
            {
                ManagerCenter.Dispatch(0, code, message);
                Assert.Contains("[Warning] " + warning, session.Log);
            }
        }

        [Fact]
        public void UiModeSwitchesTheFlatAndTheWorldManager()
        {
            using (PcScene())
            {
                // Switching to 3D and back to 2D must leave UI_SHOW working; the popup is found at
                // once, without a frame.
                ManagerCenter.Dispatch(0, "UI_MODE", UIMgr.UIModeType.UI3D);
                Assert.Equal(UIMgr.UIModeType.UI3D, UIMgr.Instance.UIMode);
                ManagerCenter.Dispatch(0, "UI_MODE", UIMgr.UIModeType.UI2D);
                ManagerCenter.Dispatch(0, "UI_SHOW", "WaitPage");
                Assert.NotNull(Host.FindByPath("UIManager/UICanvas(Clone)/PopupRoot/WaitPage"));
            }
        }

        // ---------------------------------------------------------------- camera area (1)

        [Theory]
        [InlineData("TO_TOP", 270f, 0f)]
        [InlineData("TO_BOTTOM", 90f, 0f)]
        [InlineData("TO_LEFT", 0f, 270f)]
        [InlineData("TO_RIGHT", 0f, 90f)]
        [InlineData("TO_BACK", 0f, 180f)]
        public void SixViewsTurnTheOrbitCameraAndResetBringsItBack(string view, float pitch, float yaw)
        {
            // Euler angles come back in the range 0 to 360, so a rotation of -90 reads as 270;
            // TO_FRONT is the 0, 0 view every case returns to.
            using (PcScene())
            {
                ManagerCenter.Dispatch(1, "CAM_EXCUTE", view);
                // Sixty frames give the turn time to finish; a precision of 0 rounds both values
                // to whole degrees before they are compared.
                Host.RunFrames(60);
                Assert.Equal(pitch, Camera().localEulerAngles.x, 0);
                Assert.Equal(yaw, Camera().parent.eulerAngles.y, 0);

                ManagerCenter.Dispatch(1, "CAM_EXCUTE", "TO_FRONT");
                Host.RunFrames(60);
                Assert.Equal(0f, Camera().localEulerAngles.x, 0);
                Assert.Equal(0f, Camera().parent.eulerAngles.y, 0);
            }
        }

        [Fact]
        public void SetToTargetWithoutACameraChildKeepsTheViewAngles()
        {
            using (PcScene())
            {
                // After TO_LEFT the yaw is 270; setting a target that has no camera child is
                // expected to leave pitch 0 and yaw 270 unchanged.
                ManagerCenter.Dispatch(1, "CAM_EXCUTE", "TO_LEFT");
                Host.RunFrames(60);
                ManagerCenter.Dispatch(1, "CAM_SET_TO_TARGET", new GameObject("target"));
                Host.RunFrames(60);
                Assert.Equal(0f, Camera().localEulerAngles.x, 0);
                Assert.Equal(270f, Camera().parent.eulerAngles.y, 0);
            }
        }

        [Fact]
        public void ResetAtOnceAndResetReturnTheCameraToItsRotateCameraData()
        {
            using (PcScene())
            {
                ITouchEvent touch = SimpleContext.Get<ITouchEvent>();
                // A drag of (3, -2) and a scale of 5 are expected to turn the pivot away from yaw
                // 0 and bring the camera closer than its starting local z of -10.
                touch.OnRotateAction(3f, -2f);
                touch.OnScaleAction(5f);
                Host.RunFrames(30);
                Assert.NotEqual(0f, Camera().parent.eulerAngles.y, 0);
                Assert.True(Camera().localPosition.z > -10f + 0.1f);

                ManagerCenter.Dispatch(1, "CAM_EXCUTE", "RESET_AT_ONCE");
                Host.RunFrames(60);
                Assert.Equal(0f, Camera().parent.eulerAngles.y, 0);
                // RESET_AT_ONCE restores yaw 0 and local z -10, compared to one decimal place;
                // RESET is then checked for yaw only.
                Assert.Equal(-10f, Camera().localPosition.z, 1);

                touch.OnRotateAction(3f, 0f);
                Host.RunFrames(30);
                ManagerCenter.Dispatch(1, "CAM_EXCUTE", "RESET");
                Host.RunFrames(60);
                Assert.Equal(0f, Camera().parent.eulerAngles.y, 0);
            }
        }

        [Fact]
        public void LockStopsDragRotationUntilUnlock()
        {
            using (PcScene())
            {
                ITouchEvent touch = SimpleContext.Get<ITouchEvent>();
                // While locked, a drag of 3 leaves yaw at 0; after unlock the same drag is
                // expected to settle at 30 degrees within 60 frames.
                ManagerCenter.Dispatch(1, "CAM_LOCK");
                touch.OnRotateAction(3f, 0f);
                Host.RunFrames(30);
                Assert.Equal(0f, Camera().parent.eulerAngles.y, 0);

                ManagerCenter.Dispatch(1, "CAM_UNLOCK");
                touch.OnRotateAction(3f, 0f);
                Host.RunFrames(60);
                Assert.Equal(30f, Camera().parent.eulerAngles.y, 0);
            }
        }

        [Fact]
        public void MoveToTargetCentresThePivotOnTheTargetAndCallsBack()
        {
            using (PcScene())
            {
                var target = new GameObject("Target");
                target.transform.position = new Vector3(5, 1, 0);
                bool arrived = false;
                // The payload pairs the target with a callback; after 45 frames the callback must
                // have run and the pivot must stand exactly on the target's position.
                ManagerCenter.Dispatch(1, "CAM_MOVT_TO_TARGET", new MessageData<object, Action>(target, () => arrived = true));
                Host.RunFrames(45);
                Assert.True(arrived);
                Assert.Equal(new Vector3(5, 1, 0), Camera().parent.position);
            }
        }

        [Fact]
        public void CameraLightSwitchesTheLightsUnderTheCamera()
        {
            using (PcScene())
            {
                var lamp = new GameObject("Lamp");
                // The light is parented under the camera, and CAM_LIGHT takes a bool that enables
                // or disables it at once, without a frame.
                lamp.transform.SetParent(Camera());
                Light light = lamp.AddComponent<Light>();
                ManagerCenter.Dispatch(1, "CAM_LIGHT", false);
                Assert.False(light.enabled);
                ManagerCenter.Dispatch(1, "CAM_LIGHT", true);
                Assert.True(light.enabled);
            }
        }

        // ---------------------------------------------------------------- node, scene, scene-object, state areas

        [Fact]
        public void SphereMoveReachesTheRegisteredSphereFromTheDragHandle()
        {
            using (PcScene())
            {
                var sphere = new GameObject("Sphere");
                // Adding SphereController is enough for the object to be found by its name in
                // SceneObjctManager, and SPHERE_MOVE sets its world position without a frame.
                sphere.AddComponent<SphereController>();
                ManagerCenter.Dispatch(AreaCode.SCENEOBJECT, SphereCommand.SPHERE_MOVE, new Vector3(1, 2, 3));
                Assert.Equal(new Vector3(1, 2, 3), sphere.transform.position);
                Assert.Same(sphere, SceneObjctManager.Instance.GetObject("Sphere"));
            }
        }

        [Fact]
        public void UnknownSceneIdLogsAndKeepsTheCurrentScene()
        {
            using (PlayerSession session = PcScene())
            {
                // An unknown scene id is expected to log an error and leave the PC scene's toolbar
                // in place.
                ManagerCenter.Dispatch(AreaCode.SCENE, "SCENE_LOAD", "NoSuchScene");
                Assert.Contains("[Error] 类型获取为空！请检查是否添加属性：NoSuchScene", session.Log);
                Assert.NotNull(Host.FindByPath("UIManager/UICanvas(Clone)/NormalRoot/AnatomyToolBar"));
            }
        }

        // ---------------------------------------------------------------- registries

        public class Counter : IDisposable
        {
            /// <summary>
            /// Made counts constructions across all tests and is never reset, so no test can rely
            /// on its value; Disposed records a call to Dispose.
            /// </summary>
            public static int Made;
            public bool Disposed;
            public Counter() { Made++; }
            public void Dispose() { Disposed = true; }
        }

        [Fact]
        public void FactoryLifetimesTransientSingletonAndPool()
        {
            var container = new FactoryContainer();
            container.Register<Counter>("transient", FactoryType.Transient);
            // Transient gives a new object on every call.
            Assert.NotSame(container.GetObject<Counter>("transient"), container.GetObject<Counter>("transient"));

            var single = new FactoryContainer();
            single.Register<Counter>("single", FactoryType.Singleton);
            Counter one = single.GetObject<Counter>("single");
            Assert.Same(one, single.GetObject<Counter>("single"));
            // Releasing the singleton disposes it, and the next request gives null rather than a
            // new object.
            single.ReleaseObject("single", one);
            Assert.True(one.Disposed);
            Assert.Null(single.GetObject<Counter>("single"));

            var pool = new FactoryContainer();
            pool.Register<Counter>("pool", FactoryType.Pool);
            // A pool that has had nothing released gives null, and a second registration under the
            // same name throws; Assert.Throws requires exactly Exception, not a subclass.
            Assert.Null(pool.GetObject<Counter>("pool"));
            Assert.Throws<Exception>(() => pool.Register<Counter>("pool", FactoryType.Pool));
        }

        [Fact]
        public void PoolHandsBackAReleasedObject()
        {
            var factory = new PoolObjectFactory();
            // CreateObject does not put the object in the pool; after one release, the pool hands
            // it back once and is then empty again.
            object made = factory.CreateObject(typeof(Counter));
            Assert.Null(factory.GetObject(typeof(Counter)));
            factory.ReleaseObject(made);
            Assert.Same(made, factory.GetObject(typeof(Counter)));
            Assert.Null(factory.GetObject(typeof(Counter)));
        }

        [Fact]
        public void ViewModelBinderKeepsOneModelPerTypeUntilRemoved()
        {
            // The registry is static, so the model is removed first in case an earlier test left
            // one; Add on a type already present returns the existing model.
            ViewModelBinder.Remove<SELBETO.Anatomy.AnatomyViewModel>();
            SELBETO.Anatomy.AnatomyViewModel model = ViewModelBinder.Add<SELBETO.Anatomy.AnatomyViewModel>();
            Assert.Same(model, ViewModelBinder.Add<SELBETO.Anatomy.AnatomyViewModel>());
            Assert.Same(model, ViewModelBinder.Get<SELBETO.Anatomy.AnatomyViewModel>());
            ViewModelBinder.Remove<SELBETO.Anatomy.AnatomyViewModel>();
            Assert.Null(ViewModelBinder.Get<SELBETO.Anatomy.AnatomyViewModel>());
        }

        // ---------------------------------------------------------------- undo

        [Fact]
        public void CommandsUndoInReverseOrderAndTheOldestFallsOffTheLimit()
        {
            var target = new GameObject("Moved").transform;
            // With a limit of 2, the three moves take the target from 0 to 1, 2 and 3 on x; the
            // first move falls off, so two undos reach (1, 0, 0) and the third finds nothing to
            // undo.
            var commands = new CommandManager(2);
            commands.Excute(new CmdMoveObject(target, Vector3.zero, new Vector3(1, 0, 0)));
            commands.Excute(new CmdMoveObject(target, new Vector3(1, 0, 0), new Vector3(2, 0, 0)));
            commands.Excute(new CmdMoveObject(target, new Vector3(2, 0, 0), new Vector3(3, 0, 0)));
            commands.Undo();
            Assert.Equal(new Vector3(2, 0, 0), target.position);
            commands.Undo();
            Assert.Equal(new Vector3(1, 0, 0), target.position);
            commands.Undo();
            Assert.Equal(new Vector3(1, 0, 0), target.position);
            // No PlayerSession is used here, so the test resets Host itself to drop the object it
            // made.
            Host.Reset();
        }

        [Fact]
        public void APartWhoseChildMeshesShareANameBecomesAViewAndResets()
        {
            Transform part = new GameObject("Part").transform;
            // Two child meshes share the name "default"; the view must still build, and Hide
            // followed by OnReset must leave it visible at unit scale.
            for (int i = 0; i < 2; i++)
            {
                var mesh = new GameObject("default");
                mesh.transform.SetParent(part);
                mesh.AddComponent<MeshRenderer>();
            }
            var view = new SELBETO.Anatomy.SingleAnatomyModelView(null, part);
            view.Hide();
            view.OnReset();
            Assert.True(view.State);
            Assert.Equal(Vector3.one, part.localScale);
            Host.Reset();
        }

        /// <summary>
        /// Each part is a named child of the model with a MeshRenderer and a ShowObjectView, the
        /// renderer being what hiding switches off.
        /// </summary>
        private static ShowObjectView Part(Transform model, string name)
        {
            var part = new GameObject(name);
            part.transform.SetParent(model);
            part.AddComponent<MeshRenderer>();
            return part.AddComponent<ShowObjectView>();
        }

        [Fact]
        public void ShowObjectManagerHideShowAndMoveUndoLastFirst()
        {
            using (PcScene())
            {
                Transform model = new GameObject("Model").transform;
                ShowObjectView a = Part(model, "PartA");
                ShowObjectView b = Part(model, "PartB");
                Host.RunFrame();
                ShowObjectManager manager = ShowObjectManager.Instance;

                // The three commands, hide both, show B, move A, are undone last first: the move,
                // then the show (B hidden again), then the hide (both visible, A's renderer back
                // on).
                manager.HideObjects("PartA", "PartB");
                manager.ShowObjects("PartB");
                manager.MoveObject(a.transform, Vector3.zero, new Vector3(0, 2, 0));
                Assert.False(a.State);
                Assert.True(b.State);
                Assert.False(a.GetComponent<MeshRenderer>().enabled);
                Assert.Equal(new Vector3(0, 2, 0), a.transform.position);

                manager.UndoCommand();
                Assert.Equal(Vector3.zero, a.transform.position);
                manager.UndoCommand();
                Assert.False(b.State);
                manager.UndoCommand();
                Assert.True(a.State);
                Assert.True(b.State);
                Assert.True(a.GetComponent<MeshRenderer>().enabled);
            }
        }

        // ---------------------------------------------------------------- state machines

        public class Step : FSMStateBase
        {
            /// <summary>
            /// Calls is shared between steps so the test sees the order of calls across states.
            /// </summary>
            public readonly List<string> Calls;
            public Step(List<string> calls) { Calls = calls; }
            /// <summary>
            /// The constructor without a name leaves the name to FSMStateBase; the expected list
            /// shows it is the type's full name, with '+' marking the nested type.
            /// </summary>
            public Step(string name, List<string> calls) : base(name) { Calls = calls; }
            public override void OnEnter() { Calls.Add("enter " + Name); }
            public override void OnExit() { Calls.Add("exit " + Name); }
            public override void Update() { Calls.Add("update " + Name); }
        }

        [Fact]
        public void FsmEntersByTypeNameExitsTheOldStateAndUpdatesTheCurrentOne()
        {
            var calls = new List<string>();
            var fsm = new FSM();
            fsm.AddState(new Step(calls));
            fsm.AddState(new Step("Other", calls));
            fsm.EnterState<Step>();
            fsm.UpdateState();
            fsm.EnterState("Other");
            // Entering the state that is already current adds nothing: the list holds one enter
            // for Other.
            fsm.EnterState("Other");
            fsm.UpdateState();
            Assert.Equal(new[] { "enter Tests.ServicesTests+Step", "update Tests.ServicesTests+Step",
                "exit Tests.ServicesTests+Step", "enter Other", "update Other" }, calls);
            // Adding a second state under an existing name throws exactly Exception.
            Assert.Throws<Exception>(() => fsm.AddState(new Step("Other", calls)));
        }

        public class Phase : IState
        {
            /// <summary>
            /// Records each callback so the order of enter, update and exit can be compared.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            public void OnEnter() { Calls.Add("enter"); }
            public void OnUpdate() { Calls.Add("update"); }
            public void OnExit() { Calls.Add("exit"); }
        }

        [Fact]
        public void StateManagerRunsTheCurrentStateEachFrameAndRefusesAnUnknownType()
        {
            using (PlayerSession session = PcScene())
            {
                StateManager states = new GameObject("States").AddComponent<StateManager>();
                var first = new Phase();
                var second = new Phase();
                states.AddState("First", first);
                states.AddState("Second", second);
                states.EnterState("First");
                // Two frames give First two updates; entering Second exits First and enters
                // Second, and Second gets no update because no frame runs afterwards.
                Host.RunFrames(2);
                states.EnterState("Second");
                // An unknown name logs an error and does not exit Second, whose list keeps only
                // its enter.
                states.EnterState("NoSuchState");
                Assert.Equal(new[] { "enter", "update", "update", "exit" }, first.Calls);
                Assert.Equal(new[] { "enter" }, second.Calls);
                Assert.Contains("[Error] 类型不存在：NoSuchState", session.Log);
            }
        }
    }
}
