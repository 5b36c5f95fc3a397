/*
 * Lays out the panel's children as a grid of two rows. Smaller cells are used when the flag is set
 * and larger ones otherwise. The panel rect is resized and moved first. Each child then gets its
 * cell size and a local position from its sibling order, shifted left by half the panel width and
 * up by half its height so the grid starts at the panel's corner.
 */
using UnityEngine;
public class AchievementsPanelFix : MonoBehaviour
{
    Vector2 normalSize = new Vector2(790f, 159.5f);
    Vector2 ngpSize = new Vector2(790, 110f);
    Vector2 normalPos = new Vector2(3f, -125f);
    Vector2 ngpPos = new Vector2(11.3f, -125f);
    Vector2 ngpCell = new Vector2(50, 50f);
    Vector2 normalCell = new Vector2(70f, 70f);
    public void ResizeAchievementPanel(bool NewGamePlus)
    {
        var spacing = 10;
        var rt = GetComponent<RectTransform>();
        // The panel takes its size first, so the half sizes below are those of the new rect.
        rt.sizeDelta = NewGamePlus ? ngpSize : normalSize;
        var halfWidth = rt.rect.width/2;
        var halfHeight = rt.rect.height/2;
        if(NewGamePlus)
        {
            transform.localPosition = ngpPos;
            var index = 0;
            foreach (Transform achievement in transform)
            {
                achievement.GetComponent<RectTransform>().sizeDelta = ngpCell;
                var cutoff = 13;
                // The first 13 children form the top row; from index 13 the columns restart, so
                // index 15 lands in column 2 at x = (50 + 10) * 2 = 120.
                float column = index < cutoff ? index : index - cutoff;
                var x = (ngpCell.x+spacing)*column;
                var halfCellHeight = ngpCell.y/2;
                // Top-row cells sit half a cell below the top edge; second-row cells sit one cell
                // plus spacing lower still, at -(25 + 50 + 10) = -85.
                var y = index < cutoff ? -halfCellHeight : -(halfCellHeight + ngpCell.y + spacing); 
                achievement.transform.localPosition = new Vector2(x - halfWidth, y + halfHeight);
                ++index;
            }
        }
        else
        {
            transform.localPosition = normalPos;
            var index = 0;
            foreach (Transform achievement in transform)
            {
                achievement.GetComponent<RectTransform>().sizeDelta = normalCell;
                var cutoff = 10;
                float column = index < cutoff ? index : index - cutoff;
                var x = (normalCell.x+spacing)*column;
                var y = index < cutoff ? 0f : -(normalCell.y + spacing); 
                achievement.transform.localPosition = new Vector2(x - halfWidth, y + halfHeight);
                ++index;
            }
        }
    }
}
