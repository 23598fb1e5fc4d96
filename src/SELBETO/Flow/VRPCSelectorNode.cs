namespace SELBETO.Flow
{
	/// <summary>
	/// VR PC节点选择器
	/// </summary>
	[NodeClass("VRPCSelectorNode",NodeClassAttribute.NodeType.Composite)]
	public class VRPCSelectorNode : SelectorNode
	{
		/// <summary>
		/// VR判定节点
		/// </summary>
		public MonoBaseNode VRNode;

		/// <summary>
		/// PC判定节点
		/// </summary>
		public MonoBaseNode PCNode;


		/// <summary>
		/// base.Awake is not called, so the list holds only PCNode, and children in the hierarchy
		/// are not collected.
		/// </summary>
		protected override void Awake()
		{
			SetNodeName();

			ChildNodeList.Add(PCNode); //看起来没意义，但防止子节点不能执行
		}
	}
}
