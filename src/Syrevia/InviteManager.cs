/*
 * Opens the assigned panel when Show is called; nothing here closes it.
 */
using UnityEngine;

namespace Syrevia
{
    public class InviteManager : MonoBehaviour
    {
        public GameObject panel;

        public void Show()
        {
            panel.SetActive(true);
        }
    }
}
