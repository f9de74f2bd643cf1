// Stand-in for the NGUI label (outside UI code): the text a label shows.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}
