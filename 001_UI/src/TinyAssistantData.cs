/*
 * Carries one assistant step's inputs, which the task classes read to build hint targets or open
 * UI.
 */
using UnityEngine;
using System;
using UI;

public class TinyAssistantData
{
    public string Param1 { get; set; }
    public string Param2 { get; set; }
    
    public UIControler.UIParameter UIParameter { get; set;}

    public long ExtraData { get; set; }

    private TinyAssistantProxy.AssistantType _type;
    public TinyAssistantProxy.AssistantType Type
    {
        set { _type = value; }
        get { return _type; }
    }

    public TinyAssistantData()
    {
    }

    /// <summary>
    /// True only when both strings are null or empty and ExtraData is zero; Type and UIParameter
    /// are not checked.
    /// </summary>
    public bool IsEmpty()
    {
        bool result = false;
        if(string.IsNullOrEmpty(Param1) && string.IsNullOrEmpty(Param2) && ExtraData == 0)
        {
            result = true;
        }

        return result;
    }



}
