// Stand-in for NGUI's UILabel: keeps its text, font size, effect colour and fallback font.
using UnityEngine;

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
    public Color effectColor = Color.black;
    public Font ambigiousFont;
}
