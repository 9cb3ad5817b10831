/*
 * Hooks a handler to a TMP input field's select event so it receives a fixed argument instead of
 * the field text.
 */
using System;
using TMPro;
using UnityEngine.UI;

public static class InputExtention
{
    public static void AddEventSelectListener<T>(this TMP_InputField p_input, T param1, Action<T> OnSelect)
    {
        p_input.onSelect.AddListener((s) =>
        {
            OnSelect(param1);
        });
    }
}
