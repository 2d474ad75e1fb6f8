/*
 * Holds references to three buttons and three panels; no listeners or behaviour are defined here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class SelectType : MonoBehaviour
    {
        public Button Card;
        public Button Visa;
        public Button IAP;
        public GameObject napthePanel;
        public GameObject SMSSendMess;
        public GameObject panelIAP;
    }
}
