/*
 * Holds references to two button objects; no behaviour is defined here.
 */
using UnityEngine;

namespace Syrevia
{
    public class DoiThuongController : MonoBehaviour
    {
        public GameObject btnDoiThe;
        public GameObject btnDoiQua;
    }
}
