// The Flow node graph: NodeManager builds a tree from a NodeInfoList asset (JSON under Resources) by
// reflection and ticks it each frame once StartRunNode runs.
using System;
using System.Collections.Generic;
using System.IO;
using SELBETO;
using SELBETO.Flow;
using UnityEngine;
using Xunit;

namespace Tests
{
    public sealed class FlowTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, named with a fresh GUID, which the constructor
        /// publishes as UNITY_RESOURCES and Dispose deletes with its contents, so graph files of
        /// different tests never meet.
        /// </summary>
        private readonly string resources = Path.Combine(Path.GetTempPath(), "flowtests-" + Guid.NewGuid().ToString("N"));
        private readonly NodeInfoList graph = ScriptableObject.CreateInstance<NodeInfoList>();

        public FlowTests()
        {
            // Host.Reset runs both here and in Dispose, so each test starts and ends with a reset
            // host.
            Host.Reset();
            Directory.CreateDirectory(resources);
            Environment.SetEnvironmentVariable("UNITY_RESOURCES", resources);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("UNITY_RESOURCES", null);
            Host.Reset();
            Directory.Delete(resources, true);
        }

        /// <summary>
        /// fields holds name=value pairs split on ';' with empty entries dropped, so "" adds no
        /// parameters and "delayTime=0.5" adds one named delayTime with the text value "0.5"; every
        /// pair needs an '='.
        /// </summary>
        private void Node(string id, string type, string fields = "", params string[] children)
        {
            var list = new List<NodeParameterInfo>();
            foreach (string field in fields.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = field.Split('=');
                list.Add(new NodeParameterInfo { FieldName = pair[0], FieldValue = pair[1] });
            }
            // The short type name is qualified with the SELBETO.Flow namespace, and the node's
            // display name is "Node" plus its id.
            var info = new NodeInfo(id, "Node" + id, "SELBETO.Flow." + type, list);
            info.ChildrenNodeID.AddRange(children);
            graph.NodeList.Add(info);
        }

        private MonoBaseNode Load(string id)
        {
            // The file is written before AddNodeTree reads it, under the tree id, and GetNode is
            // then asked for that same tree id rather than for a node id.
            File.WriteAllText(Path.Combine(resources, id + ".json"), JsonUtility.ToJson(graph));
            NodeManager.Instance.AddNodeTree(id);
            NodeManager.Instance.StartRunNode();
            return (MonoBaseNode)NodeManager.Instance.GetNode(id);
        }

        private static GameObject SceneObject(string name, Vector3 position)
        {
            var go = new GameObject(name);
            go.transform.position = position;
            go.AddComponent<ObjectControlBase>();
            return go;
        }

        [Fact]
        public void AGraphFromANodeInfoListMovesSetsActiveAndSendsItsMessage()
        {
            GameObject cube = SceneObject("Cube", Vector3.zero);
            SceneObject("Goal", new Vector3(3, 0, 0));
            GameObject lamp = SceneObject("Lamp", Vector3.zero);
            // Tree: a sequence of a 0.5 s delay, a parallel of the move and the lamp switch, then
            // the message; after 10 frames the delay still holds the rest back.
            Node("1", "SequenceNode", "", "2", "3", "6");
            Node("2", "Delay", "delayTime=0.5");
            Node("3", "ParallelNode", "", "4", "5");
            Node("4", "DoMove", "MoveObjectName=Cube;TargetObjectName=Goal;Duration=0.5;IsWait=true");
            Node("5", "SetActive", "TargetName=Lamp;IsActive=false");
            Node("6", "SendMessageNode", "NodeMessageCode=FLOW_DONE");
            var heard = new List<string>();
            NodeManager.Instance.RegistListener("FLOW_DONE", new Listener(heard));

            MonoBaseNode root = Load("FlowDemo");
            Host.RunFrames(10);
            Assert.Equal(NodeState.RUNNING, root.NodeState);
            Assert.True(lamp.activeSelf);
            Host.RunFrames(30);
            Assert.Equal(NodeState.COMPLETE, root.NodeState);
            Assert.Equal(new Vector3(3, 0, 0), cube.transform.position);
            Assert.False(lamp.activeSelf);
            Assert.Equal(new[] { "FLOW_DONE" }, heard);
        }

        private class Listener : IMessageNode
        {
            /// <summary>
            /// Each Excute appends one entry, so the single-element list asserted above means the
            /// message arrived exactly once.
            /// </summary>
            private readonly List<string> heard;
            public Listener(List<string> heard) { this.heard = heard; }
            public void Excute(object _data = null) { heard.Add("FLOW_DONE"); }
        }

        /// <summary>
        /// Children wait 0.2 s and 0.6 s: a sequence runs them in turn (24 frames), a parallel
        /// waits for the longer one (18), a selector ends with the first (6); these counts amount
        /// to 30 frames a second, with InRange allowing one frame either way.
        /// </summary>
        [Theory]
        [InlineData("SequenceNode", 24)]
        [InlineData("ParallelNode", 18)]
        [InlineData("SelectorNode", 6)]
        public void CompositesCompleteByTheirRule(string composite, int frames)
        {
            Node("1", composite, "", "2", "3");
            Node("2", "Delay", "delayTime=0.2");
            Node("3", "Delay", "delayTime=0.6");
            MonoBaseNode root = Load("Composite");
            int ran = 0;
            // Capped at 100 frames so a root that never completes fails the range check instead of
            // hanging the run.
            while (root.NodeState != NodeState.COMPLETE && ran < 100)
            {
                Host.RunFrame();
                ran++;
            }
            Assert.InRange(ran, frames - 1, frames + 1);
        }

        [Fact]
        public void AParallelWhoseChildrenEndInSuccessAndFailureFails()
        {
            Node("1", "ParallelNode", "", "2", "3");
            // A selector without children is the child that fails here; the delay is the one that
            // succeeds.
            Node("2", "SelectorNode");
            Node("3", "Delay", "delayTime=0.2");
            MonoBaseNode root = Load("Mixed");
            Host.RunFrames(20);
            Assert.Equal(NodeState.FAILURE, root.NodeState);
        }

        [Fact]
        public void ASelectorOfWaitNodesCompletesOnTheNodeAreaMessage()
        {
            Node("1", "SelectorNode", "", "2", "3");
            Node("2", "WaitMessageNode", "NodeMessageCode=OPEN_A");
            Node("3", "WaitMessageNode", "NodeMessageCode=OPEN_B");
            MonoBaseNode root = Load("Waits");
            Host.RunFrames(5);
            // Five frames without any message leave the selector unfinished, which shows that
            // completion comes from the dispatch below.
            Assert.NotEqual(NodeState.COMPLETE, root.NodeState);

            ManagerCenter.Dispatch(AreaCode.NODE, "NODE_SEND_MSSAGE", "OPEN_B");
            Host.RunFrame();
            Assert.Equal(NodeState.COMPLETE, root.NodeState);
        }
    }
}
