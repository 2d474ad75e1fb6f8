/*
 * Switches between three tab panels (personal, rank, history). Each handler activates one panel,
 * hides the other two, and colours its label with Config.HIGHLIGHT_COLOR while setting the other
 * labels to white.
 */
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

public class SelectMenu : MonoBehaviour
{
    public GameObject history, personal, rank;
    public Text canhan, chiencong, lichsu;


    public void caNhan()
    {
        personal.SetActive(true);
        rank.SetActive(false);
        history.SetActive(false);

        // Label colours follow the active panel, so exactly one label is highlighted after any of
        // the three handlers runs.
        canhan.color = Config.HIGHLIGHT_COLOR;
        chiencong.color = Color.white;
        lichsu.color = Color.white;
    }

    public void chienCong()
    {
        personal.SetActive(false);
        rank.SetActive(true);
        history.SetActive(false);

        canhan.color = Color.white;
        chiencong.color = Config.HIGHLIGHT_COLOR;
        lichsu.color = Color.white;
    }

    public void lichSu()
    {
        personal.SetActive(false);
        rank.SetActive(false);
        history.SetActive(true);

        canhan.color = Color.white;
        chiencong.color = Color.white;
        lichsu.color = Config.HIGHLIGHT_COLOR;
    }
}
