namespace SELBETO
{
    /// <summary>
    /// The click, press and release events share ClickDelegate, which receives a GameObject.
    /// </summary>
    public interface IRayCast
    {
        /// <summary>
        /// 点击
        /// </summary>
        ClickDelegate ClickEvent { get; set; }

        /// <summary>
        /// 按下
        /// </summary>
        ClickDelegate ClickDownEvent { get; set; }

        /// <summary>
        /// 松开
        /// </summary>
        ClickDelegate ClickUpEvent { get; set; }


        void OnUpdate ();
    }
}
