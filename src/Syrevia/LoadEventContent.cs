/*
 * Exposes one Text field for content; no behaviour is defined here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class LoadEventContent : MonoBehaviour
    {
        public Text txtContent;
    }
}
