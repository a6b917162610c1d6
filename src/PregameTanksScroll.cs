using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ButtonPregameTankCell per owned tank; the saved play tank starts selected.
/// </summary>
public class PregameTanksScroll : MonoBehaviour
{
    public ButtonPregameTankCell prefabCell;
    public Transform content;

    List<ButtonPregameTankCell> cells = new List<ButtonPregameTankCell>();

    void Start()
    {
        foreach (TankInfo info in HeroTanksManager.instance.tanks)
        {
            TankSavedData data = PlayerManager.instance.GetTankData(info.id);
            if (data.level > 0)
            {
                ButtonPregameTankCell cell = Instantiate(prefabCell, content);
                cell.SetTankData(data);
                cells.Add(cell);
                if (data.id == PlayerManager.instance.garage.selectedPlayTankId)
                {
                    cell.SetSelected(true);
                }
            }
        }
    }

    /// <summary>
    /// The cell has already put its tank in selectedPlayTankId; this saves it.
    /// </summary>
    public void SelectedCell(ButtonPregameTankCell selected)
    {
        foreach (ButtonPregameTankCell cell in cells)
        {
            if (cell != selected)
            {
                cell.SetSelected(false);
            }
        }
        selected.SetSelected(true);
        PlayerManager.instance.Save();
    }
}
