// Stand-in for com.unity3d.player.UnityPlayer, the Java side of the Unity player: the current activity, and
// UnitySendMessage, which delivers a message to a scene object's method on the next frame.
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        /// <summary>
        /// A fixed empty object here, where Unity sets this field to the activity actually running.
        /// </summary>
        public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            Engine.Post(() =>
            {
                GameObject go = GameObject.Find(gameObjectName);
                if (go != null) go.SendMessage(methodName, message);
            });
        }
    }

    // The activity the game runs in.
    public class UnityPlayerActivity { }
}
