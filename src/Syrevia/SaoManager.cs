/*
 * Holds arrays of panels and images; no behaviour is defined here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class SaoManager : MonoBehaviour
    {
        public GameObject[] Panels;
        public Image[] imgsActive;
    }
}
