/*
 * Stores the newest chat instance in a static slot on Awake, and reconnecting with a new name only
 * records that name.
 */
using UnityEngine;

namespace PhotonChatUI
{
    public class ChatUI : MonoBehaviour
    {
        public static ChatUI Instance;
        public static string chatName;

        void Awake()
        {
            Instance = this;
        }

        public void RecconnectWithNewName(string name)
        {
            chatName = name;
        }
    }
}
