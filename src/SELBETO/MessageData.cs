/*
 * Carries message arguments in public fields: each generic class holds one to four typed arguments
 * (Arg1 to Arg4) set by its constructor, and the non-generic MessageData holds up to four
 * arguments typed as object.
 */
namespace SELBETO
{
    /// <summary>
    /// 带有一个参数的消息数据
    /// </summary>
    
    public class MessageData<U>
    {
        public U Arg1;
        public MessageData(U _a)
        {
            Arg1 = _a;
        }
    }


    /// <summary>
    /// 带有两个参数的消息数据
    /// </summary>
   
    public class MessageData<U, V>
    {
        public U Arg1;
        public V Arg2;
        public MessageData(U _a, V _b)
        {
            Arg1 = _a;
            Arg2 = _b;
        }
    }


    /// <summary>
    /// 带有3个参数的消息数据
    /// </summary>
   
    public class MessageData<U, V, W>
    {
        public U Arg1;
        public V Arg2;
        public W Arg3;
        public MessageData(U _a, V _b, W _c)
        {
            Arg1 = _a;
            Arg2 = _b;
            Arg3 = _c;
        }
    }


    /// <summary>
    /// 带有4个参数的消息数据
    /// </summary>

    public class MessageData<U, V, W, X>
    {
        public U Arg1;
        public V Arg2;
        public W Arg3;
        public X Arg4;
        public MessageData(U _a, V _b, W _c, X _d)
        {
            Arg1 = _a;
            Arg2 = _b;
            Arg3 = _c;
            Arg4 = _d;
        }
    }
    
    /// <summary>
    /// 支持多个参数的消息数据
    /// </summary>

    public class MessageData
    {
        //参数列表
        public object Arg1;
        /// <summary>
        /// These fields are object, so value-type arguments are boxed and readers must cast them
        /// back to the type the sender used.
        /// </summary>
        public object Arg2;
        public object Arg3;
        public object Arg4;
        //构造函数
        public MessageData(object _a)
        {
            // Arguments not passed are cleared to null; Arg4 is not assigned here and keeps its
            // default null.
            Arg1 = _a;
            Arg2 = null;
            Arg3 = null;
        }
        public MessageData(object _a, object _b)
        {
            Arg1 = _a;
            Arg2 = _b;
            Arg3 = null;
        }
        public MessageData(object _a, object _b, object _c)
        {
            Arg1 = _a;
            Arg2 = _b;
            Arg3 = _c;
        }
        /// <summary>
        /// Of the four constructors, this is the only one that assigns Arg4.
        /// </summary>
        public MessageData(object _a, object _b, object _c, object _d)
        {
            Arg1 = _a;
            Arg2 = _b;
            Arg3 = _c;
            Arg4 = _d;
        }
    }
}
