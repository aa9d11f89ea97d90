// Stand-in for 2D Toolkit (tk2d): its sprites, text mesh and UI text input. A text mesh is a label:
// setting its text prints "<name>: <text>", as the screen would show it.
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour { }

public class tk2dSlicedSprite : MonoBehaviour { }

public class tk2dTextMesh : MonoBehaviour
{
    string _text = "";

    public string text
    {
        get { return _text; }
        set { _text = value; Console.WriteLine(gameObject.name + ": " + value); }
    }
}

public class tk2dUITextInput : MonoBehaviour
{
    public string Text = "";
    public int maxCharacterLength = 20;
}
