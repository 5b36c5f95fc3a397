/*
 * Chooses the player skin from a list of colors and a list of glows and saves the choice in
 * GameControl as a "color_glow" string such as "blue_w". GetSkinList builds the offered colors
 * from achievements and New Game Plus, and offers the "g" glow only while a bundle is loaded.
 * SkinIndexFixer reads the saved string, falls back to black or "w" for options not offered, and
 * sets both indices. Every public entry point runs SkinIndexFixer first. CallSkinUpdate then
 * resolves the sprite and gives it to the preview and the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinSelectionManager : MonoBehaviour
{

    public GameObject player;
    public GameObject SkinDisplay;

    public GameObject glowButtons;

    public GameObject colorbuttons;

    public Sprite black_w;
    public Sprite blue_w;
    public Sprite black_g;
    public Sprite blue_g;
    public Sprite purple_w;
    public Sprite purple_g;
    public Sprite boss_w;
    public Sprite boss_g;

    public GameObject Header;
    public GameObject Question;

    /// <summary>
    /// Indices into glow and color, reset from the saved string before every step.
    /// </summary>
    private int gindex;
    private int cindex;
    /// <summary>
    /// The lists only grow: each entry is added once when unlocked, and nothing here removes it.
    /// </summary>
    private List<string> color = new List<string>();
    private List<string> glow = new List<string>();

    // Start is called before the first frame update
    void Start()
    {
        SkinIndexFixer();
    }

    /// <summary>
    /// Replaces the gold-glow sprites for black and blue with assets loaded from the bundle by
    /// name. The other colors keep their inspector sprites.
    /// </summary>
    private void SetSkinsFromDLC()
    {
        if (GameControl.control.seBundle != null)
        {
            black_g = GameControl.control.seBundle.LoadAsset<Sprite>("b_gold");
            blue_g = GameControl.control.seBundle.LoadAsset<Sprite>("u_gold");
        }
    }

    private void GetSkinList()
    {
        if (!color.Contains("black"))
        {
            color.Add("black");
        }
        // The color arrows start hidden and are shown only when an unlock adds another color.
        colorbuttons.SetActive(false);
        bool moreColors = false;
        if (GameControl.control.Achievements.Contains("Triple Digits"))
        {
            if (!color.Contains("blue"))
            {
                color.Add("blue");
            }
            colorbuttons.SetActive(true);
            moreColors = true;
        }
        // Purple and boss are offered only in New Game Plus, on top of their achievements.
        if (GameControl.control.NewGamePlus)
        {
            if (GameControl.control.Achievements.Contains("Fan of Numbers"))
            {
                if (!color.Contains("purple"))
                {
                    color.Add("purple");
                }
                if (!colorbuttons.activeSelf)
                {
                    colorbuttons.SetActive(true);
                }
                moreColors = true;
            }
            if (GameControl.control.Achievements.Contains("Farewell to a Legend"))
            {
                if (!color.Contains("boss"))
                {
                    color.Add("boss");
                }
                if (!colorbuttons.activeSelf)
                {
                    colorbuttons.SetActive(true);
                }
                moreColors = true;
            }
        }
        if (!glow.Contains("w"))
        {
            glow.Add("w");
        }
        if (GameControl.control.seBundle != null)
        {
            if (!glow.Contains("g"))
            {
                glow.Add("g");
            }
            glowButtons.SetActive(true);
        }
        else
        {
            glowButtons.SetActive(false);
        }
        
        // The black_g and blue_g fields count as options here. If either is set, the selector
        // stays visible even with one color and no bundle. Otherwise the header and preview give
        // way to the question object.
        if (black_g == null && blue_g == null && !moreColors)
        {
            Header.SetActive(false);
            SkinDisplay.SetActive(false);
            Question.SetActive(true);
        }
        else
        {
            Header.SetActive(true);
            SkinDisplay.SetActive(true);
            Question.SetActive(false);
        }
    }

    /// <summary>
    /// Cycles through colors with wraparound. With three colors, going right from index 2 gives 0
    /// and going left from 0 gives 2.
    /// </summary>
    public void UpdateColor(bool right)
    {
        SkinIndexFixer();
        if (right)
        {
            if (cindex + 1 < color.Count)
            {
                cindex++;
            }
            else
            {
                cindex = 0;
            }
        }
        else
        {
            if (cindex - 1 > -1)
            {
                cindex--;
            }
            else
            {
                cindex = color.Count - 1;
            }
        }

        if (gindex > glow.Count)
        {
            gindex = 0;
        }
        // Builds the saved key, for example "purple" and "w" give "purple_w". WhichSkin and
        // SkinIndexFixer both read this key.
        GameControl.control.Skin = color[cindex] + "_" + glow[gindex];

        CallSkinUpdate();
    }

    public void UpdateGlow(bool right)
    {
        SkinIndexFixer();
        if (right)
        {
            if (gindex + 1 < glow.Count)
            {
                gindex++;
            }
            else
            {
                gindex = 0;
            }
        }
        else
        {
            if (gindex - 1 > -1)
            {
                gindex--;
            }
            else
            {
                gindex = glow.Count - 1;
            }
        }

        if (cindex > color.Count)
        {
            cindex = 0;
        }
        GameControl.control.Skin = color[cindex] + "_" + glow[gindex];
        CallSkinUpdate();
    }

    /// <summary>
    /// Falls back to black_w for any key not listed below.
    /// </summary>
    public Sprite WhichSkin()
    {
        SkinIndexFixer();
        Sprite ret = black_w;
        
        // GetSkinList always adds "black" and "w", so both lists have at least one entry here.
        if (color.Count != 0 && glow.Count != 0)
        {
            switch (GameControl.control.Skin)
            {
                case "black_w":
                    ret = black_w;
                    break;
                case "black_g":
                    ret = black_g;
                    break;
                case "blue_w":
                    ret = blue_w;
                    break;
                case "blue_g":
                    ret = blue_g;
                    break;
                case "purple_w":
                    ret = purple_w;
                    break;
                case "purple_g":
                    ret = purple_g;
                    break;
                case "boss_w":
                    ret = boss_w;
                    break;
                case "boss_g":
                    ret = boss_g;
                    break;
            }
        }

        return ret;
    }

    private void SkinIndexFixer()
    {
        GetSkinList();
        string glowLetter = string.Empty;
        string colorName = string.Empty;
        // An empty string and any unknown string both map to black with "w".
        switch (GameControl.control.Skin)
        {
            case "":
                glowLetter = "w";
                colorName = "black";
                break;
            case "black_w":
                glowLetter = "w";
                colorName = "black";
                break;
            case "black_g":
                glowLetter = "g";
                colorName = "black";
                break;
            case "blue_w":
                glowLetter = "w";
                colorName = "blue";
                break;
            case "blue_g":
                glowLetter = "g";
                colorName = "blue";
                break;
            case "purple_w":
                glowLetter = "w";
                colorName = "purple";
                break;
            case "purple_g":
                glowLetter = "g";
                colorName = "purple";
                break;
            case "boss_w":
                glowLetter = "w";
                colorName = "boss";
                break;
            case "boss_g":
                glowLetter = "g";
                colorName = "boss";
                break;
            default:
                glowLetter = "w";
                colorName = "black";
                break;
        }

        // A saved gold glow with no bundle is reset to "black_w" in GameControl itself, so the
        // stored choice changes, not just the indices.
        if (glowLetter =="g" && GameControl.control.seBundle == null)
        {
            glowLetter = "w";
            colorName = "black";
            GameControl.control.Skin = "black_w";
        }
        // A color that is not offered falls back to black in the index only. For example, a saved
        // "boss_w" outside New Game Plus gives cindex for black while Skin stays "boss_w", and
        // WhichSkin still returns boss_w.
        if(!color.Contains(colorName))
        {
            colorName = "black";
        }
        if (!glow.Contains(glowLetter))
        {
            glowLetter = "w";
        }
        cindex = color.IndexOf(colorName);
        gindex = glow.IndexOf(glowLetter);
    }

    /// <summary>
    /// Loads the bundle sprites first so WhichSkin can return them, then gives the same sprite to
    /// the preview and the player.
    /// </summary>
    public void CallSkinUpdate()
    {
        if (GameControl.control.seBundle != null)
        {
            SetSkinsFromDLC();
        }
        Sprite skinSprite = WhichSkin();
        SkinDisplay.GetComponent<Image>().sprite = skinSprite;
        player.GetComponent<PlayerController>().UpdateSkin(skinSprite);
    }
}
