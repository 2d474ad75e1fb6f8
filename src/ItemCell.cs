/*
 * Exposes one icon Image field; no behaviour is defined here.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemCell : MonoBehaviour
{
    public Image imgIcon;
}
