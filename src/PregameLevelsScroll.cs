/*
 * Start builds the level cells once, numbered from 1 up to the count of opened levels, and keeps
 * them in cells. SelectedCell receives the chosen cell and clears the others, so only one stays
 * selected.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ButtonSelectLevel per opened level; the current level starts selected.
/// </summary>
public class PregameLevelsScroll : MonoBehaviour
{
    public ButtonSelectLevel prefabCell;
    public Transform content;

    List<ButtonSelectLevel> cells = new List<ButtonSelectLevel>();

    void Start()
    {
        int currentLevel = PlayerManager.instance.GetCurrentLevel();
        for (int number = 1; number <= PlayerManager.instance.GetCountOpenedLevels(); number++)
        {
            ButtonSelectLevel cell = Instantiate(prefabCell, content);
            cell.SetLevelNumber(number);
            cells.Add(cell);
            // Level numbers are 1-based, as GetCurrentLevel returns them: with 3 opened levels and
            // current level 2, the second cell starts selected.
            if (number == currentLevel)
            {
                cell.SetSelected(true);
            }
        }
    }

    public void SelectedCell(ButtonSelectLevel selected)
    {
        foreach (ButtonSelectLevel cell in cells)
        {
            if (cell != selected && cell.IsSelected())
            {
                cell.SetSelected(false);
            }
        }
        selected.SetSelected(true);
    }
}
