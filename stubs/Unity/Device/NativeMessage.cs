// Stands in for the phone's native side calling into the app (UnitySendMessage): the named method of the
// behaviours on the named object gets the message on the loop, at the start of the next frame.
namespace UnityEngine.StandIn
{
    public static class NativeMessage
    {
        public static void Send(string objectName, string methodName, string message)
        {
            MainThread.Post(() =>
            {
                foreach (var b in GameObject.Find(objectName).GetComponents<MonoBehaviour>())
                {
                    var m = Messages.Method(b.GetType(), methodName, true);
                    m?.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { message });
                }
            });
        }
    }
}
