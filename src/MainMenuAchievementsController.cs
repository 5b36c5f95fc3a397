/*
 * Looks up the icon sprite for an achievement by its display name, for the title screen's
 * achievement list. Each name must match one case exactly, including capitals and spacing, and the
 * case returns one serialized sprite field.
 */
using UnityEngine;
using UnityEngine.UI;


//place in title screen on Achievements
public class MainMenuAchievementsController : MonoBehaviour
{

    public Sprite anti;
    public Sprite trip;
    public Sprite nomore;
    public Sprite prio;
    public Sprite quin;
    public Sprite thetrue;
    public Sprite perf;
    public Sprite what;
    public Sprite leg;
    public Sprite imp;
    public Sprite jump;
    public Sprite mask;
    public Sprite best;
    public Sprite lore;
    public Sprite grind;
    public Sprite power;
    public Sprite exploit;
    public Sprite master;
    public Sprite counter;
    public Sprite fasttravel;

    /// <summary>
    /// Returns null for any name with no case, so callers must handle null for an unknown or
    /// misspelled name.
    /// </summary>
    public Sprite GetAchievementSprite(string str) {
        Sprite sprite = null;
        switch(str) {
            // A new achievement needs both a sprite field assigned in the inspector and a case
            // here; a field with no case is never returned.
            case "Anticlimactic":
                sprite = anti;
                break;
            case "Triple Digits":
                sprite = trip;
                break;
            case "No More Distractions":
                sprite = nomore;
                break;
            // This name is paired with the fasttravel field, not a field named after it.
            case "Environment Skipper":
                sprite = fasttravel;
                break;
            case "Priorities":
                sprite = prio;
                break;
            case "Quintessential":
                sprite = quin;
                break;
            case "The True Experience":
                sprite = thetrue;
                break;
            case "Perfect Relationships":
                sprite = perf;
                break;
            case "What A View":
                sprite = what;
                break;
            case "Legendary":
                sprite = leg;
                break;
            case "Impossible Odds":
                sprite = imp;
                break;
            case "Jump Quest Master":
                sprite = jump;
                break;
            case "Mask Collector":
                sprite = mask;
                break;
            case "The Best Animals":
                sprite = best;
                break;
            // The single character ! is a full achievement name here and is paired with the lore
            // sprite.
            case "!":
                sprite = lore;
                break;
            case "For The Grind":
                sprite = grind;
                break;
            case "Power Creep":
                sprite = power;
                break;
            case "Exploitable":
                sprite = exploit;
                break;
            case "Master of Loading Screens":
                sprite = master;
                break;
            case "Counterfeit Decisions":
                sprite = counter;
                break;
            default:
                break;
        }
        return sprite;
    }
}
