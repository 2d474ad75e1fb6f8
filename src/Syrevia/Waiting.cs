/*
 * Static shorthand that shows and hides the shared ModalLoading overlay.
 */
using TELRINIA.UI.Prefaps;

namespace Syrevia
{
    public class Waiting
    {
        public static void Start()
        {
            ModalLoading.Show();
        }

        public static void Stop()
        {
            ModalLoading.Hide();
        }
    }
}
