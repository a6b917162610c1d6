using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ButtonTankCell per tank of the game; the saved garage tank starts selected.
/// </summary>
public class GarageTanksScroll : MonoBehaviour
{
    public ButtonTankCell prefabCell;
    public Transform content;

    List<ButtonTankCell> cells = new List<ButtonTankCell>();

    void Start()
    {
        foreach (TankInfo info in HeroTanksManager.instance.tanks)
        {
            ButtonTankCell cell = Instantiate(prefabCell, content);
            cell.SetTankData(PlayerManager.instance.GetTankData(info.id));
            cells.Add(cell);
            if (info.id == PlayerManager.instance.garage.selectedGarageTankId)
            {
                cell.SetSelected(true);
            }
        }
        PlayerManager.instance.RefreshGarage();
    }

    public void SelectedCell(ButtonTankCell selected)
    {
        foreach (ButtonTankCell cell in cells)
        {
            if (cell != selected)
            {
                cell.SetSelected(false);
            }
        }
        selected.SetSelected(true);
    }

    /// <summary>
    /// Redraws the selected tank after its level or cards changed.
    /// </summary>
    public void RefreshSelectedCell()
    {
        foreach (ButtonTankCell cell in cells)
        {
            if (cell.IsSelected())
            {
                cell.RefreshView();
            }
        }
        PlayerManager.instance.RefreshGarage();
    }
}
