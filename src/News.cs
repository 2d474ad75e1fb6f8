/*
 * Holds Text references for a news entry's title and content.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class News : MonoBehaviour
{
    public Text title;
    public Text content;
}
