/*
 * Represents one day cell of the date picker. setData stores a date and a movement status, writes
 * the day number into TextTag, and tints ImgStatus by that status. The tint is applied only when
 * ImgStatus is assigned and DatePickerCreator.Instance has a controller, so the creator must exist
 * before setData runs. SelectedDate passes this cell back to the creator, which records it and
 * closes the controller's popup if one is set.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DatePickerHolder : MonoBehaviour
{
    public TMP_Text TextTag;
    public Image ImgStatus;

    private DateTime datum;
    DALSALINConstant.BeweStatus beweStatus;

    public void setData(DateTime p_datum, DALSALINConstant.BeweStatus p_beweStatus)
    {
        datum = p_datum;
        beweStatus = p_beweStatus;
        SetText();
        SetBeweStatus();
    }

    void SetText()
    {
        // Shows only the day of the month, so a cell for the fifth reads 5.
        TextTag.text = datum.Day + "";
    }

    public DateTime getDatum()
    {
        return datum;
    }

    void SetBeweStatus()
    {
        /// <summary>
        ///Bewe Status
        ///0  InBearbeitung
        ///rote Punkt
        ///1  Freigegeben
        ///grün Orgelnstruktur rechts oben unten links    
        ///2  Abgeholt
        ///blau Punkt
        ///3  EingeLesen
        ///Schwarz Punkt
        ///4 Keine
        ///alle Bewegungsart SELEDTED
        /// </summary>
        if (ImgStatus != null && DatePickerCreator.Instance.getController() != null)
        {
            ImgStatus.gameObject.SetActive(true);
            if (beweStatus == DALSALINConstant.BeweStatus.InBearbeitung)
            {
                ImgStatus.color = Color.red;
            }
            else if (beweStatus == DALSALINConstant.BeweStatus.Freigegeben)
            {
                ImgStatus.color = Color.green;
            }
            else if (beweStatus == DALSALINConstant.BeweStatus.Abgeholt)
            {
                ImgStatus.color = Color.blue;
            }
            else if (beweStatus == DALSALINConstant.BeweStatus.Eingelesen)
            {
                // Eingelesen and Keine take their colours from the controller, while the other
                // statuses use fixed colours.
                ImgStatus.color = DatePickerCreator.Instance.getController().ColorEingelesen;
            }
            else if (beweStatus == DALSALINConstant.BeweStatus.Keine)
            {
                ImgStatus.gameObject.SetActive(false);
                ImgStatus.color = DatePickerCreator.Instance.getController().ColorKeine;
            }
        }
    }

    public void SelectedDate()
    {
        DatePickerCreator.Instance.setSelectedHolder(this);
    }
}
