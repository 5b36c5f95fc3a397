/*
 * Sits on the UIManager object of the game scene's canvas, which the other scripts reach through
 * their UIManagerGO fields. It runs the pause menu: PauseMenu is the panel, Menus its tabs
 * (StatsMenu, SkillsMenu, LoreMenu, AchievementsMenu and SystemMenu, named so for
 * ChangeExplicitSelection) and HeaderButtons the tab buttons, each with HeaderButtonBusy and
 * ChangeExplicitSelection, whose OnClick calls Pause with their tab. The "Pause" button opens
 * DefaultMenu. It also shows the HUD messages: PopUpGO with PopUpText for pop-ups, and the notices,
 * copies of the Notice or AttackNotice prefab (a TextMeshProUGUI with FadeOutTextTimer at its root)
 * placed under NotifyPanel. Credits, when set, ends the pause that rolls the credits once it closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIManager : MonoBehaviour
{
    public bool paused;
    public bool busy;

    public GameObject PauseMenu;
    public GameObject[] Menus;
    public GameObject DefaultMenu;
    public GameObject[] HeaderButtons;
    public GameObject Credits;

    public GameObject PopUpGO;
    public TextMeshProUGUI PopUpText;
    public float PopUpTime = 3f;

    public GameObject NotifyPanel;
    public GameObject Notice;
    public GameObject AttackNotice;

    private GameObject currentMenu;
    private bool unbusied;

    private class Message
    {
        public string text;
        public float time;
        public bool skippable;
    }
    private List<Message> waiting = new List<Message>();
    private Message showing;
    private float popUpTimer;

    void Update()
    {
        if (!paused)
        {
            if (Input.GetButtonDown("Pause"))
            {
                Pause(DefaultMenu);
            }
        }
        else if (currentMenu != null)
        {
            // Cancel first leaves a list or dropdown that holds focus; unbusied covers a helper that
            // cleared busy on this same press before this Update ran.
            if ((Input.GetButtonDown("Cancel") || Input.GetButtonDown("Pause")) && !busy && !unbusied)
            {
                ResumeGame();
            }
        }
        else
        {
            // A pause without a menu holds the game while the credits roll.
            if (Credits != null ? !Credits.activeSelf : Input.GetButtonDown("Cancel"))
            {
                ResumeGame();
            }
        }

        // Scaled time, so a pop-up raised in the pause menu is still seen after resuming.
        if (showing != null)
        {
            popUpTimer -= Time.deltaTime;
            if (popUpTimer <= 0f)
            {
                showing = null;
                PopUpGO.SetActive(false);
                if (waiting.Count > 0)
                {
                    Show(waiting[0]);
                    waiting.RemoveAt(0);
                }
            }
        }
    }

    void LateUpdate()
    {
        unbusied = false;
    }

    /// <summary>
    /// Stops time and opens the pause menu on menu's tab; while paused it only switches tabs. A
    /// null menu pauses without one.
    /// </summary>
    public void Pause(GameObject menu)
    {
        if (!paused)
        {
            Time.timeScale = 0f;
            paused = true;
            // The menu-less pause comes after its caller has paused the sound itself.
            if (menu != null)
            {
                AkSoundEngine.PostEvent("pause", gameObject);
            }
        }

        if (menu != null)
        {
            PauseMenu.SetActive(true);
            foreach (GameObject m in Menus)
            {
                m.SetActive(m == menu);
            }
            foreach (GameObject header in HeaderButtons)
            {
                if (header.GetComponent<ChangeExplicitSelection>() != null)
                {
                    header.GetComponent<ChangeExplicitSelection>().UpdateExplicitDown(menu.name);
                }
            }
            currentMenu = menu;
        }
    }

    public void ResumeGame()
    {
        foreach (GameObject m in Menus)
        {
            m.SetActive(false);
        }
        PauseMenu.SetActive(false);
        currentMenu = null;
        Unbusy();
        Time.timeScale = 1f;
        paused = false;
        AkSoundEngine.PostEvent("resume", gameObject);
    }

    public void Unbusy()
    {
        busy = false;
        unbusied = true;
        foreach (GameObject header in HeaderButtons)
        {
            // A header that has never been active has no Button cached yet, so it is set directly.
            if (header.activeInHierarchy)
            {
                header.GetComponent<HeaderButtonBusy>().InteractableToggle(true);
            }
            else
            {
                header.GetComponent<Button>().interactable = true;
            }
        }
    }

    /// <summary>
    /// Shows message for seconds, or PopUpTime when 0. A message waits for the one on screen unless
    /// now is set or the one on screen is skippable, as region names are; achievement notices are
    /// not, so they are always seen in full.
    /// </summary>
    public void PopUp(string message, float seconds, bool now, bool skippable)
    {
        Message m = new Message();
        m.text = message;
        m.time = seconds > 0f ? seconds : PopUpTime;
        m.skippable = skippable;

        if (showing == null || now || showing.skippable)
        {
            Show(m);
        }
        else
        {
            // Only the latest waiting region name is worth showing.
            if (skippable)
            {
                waiting.RemoveAll(w => w.skippable);
            }
            waiting.Add(m);
        }
    }

    void Show(Message m)
    {
        showing = m;
        popUpTimer = m.time;
        PopUpText.SetText(m.text);
        PopUpGO.SetActive(true);
    }

    /// <summary>
    /// Adds one notice per line; attack notices use the prefab with the attack icon.
    /// </summary>
    public void Notify(string[] lines, bool attack = false)
    {
        // Notices that have faded out are cleared away first.
        foreach (Transform child in NotifyPanel.transform)
        {
            if (!child.gameObject.activeSelf && child.gameObject != Notice && child.gameObject != AttackNotice)
            {
                Destroy(child.gameObject);
            }
        }

        foreach (string line in lines)
        {
            GameObject note = Instantiate(attack ? AttackNotice : Notice, NotifyPanel.transform, false);
            note.GetComponent<TextMeshProUGUI>().SetText(line);
            note.SetActive(true);
        }
    }
}
