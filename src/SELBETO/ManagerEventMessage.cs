/*
 * Pairs an event code with an optional payload, which stays null when omitted.
 */
namespace SELBETO
{
    public class ManagerEventMessage
    {
        public string Code;
        public object Message;

        public ManagerEventMessage(string _code, object _msg = null)
        {
            Code = _code;
            Message = _msg;

        }
    }
}
