using System.Collections.Generic;

/// <summary>
/// The tiny assistant: runs a guide, a list of steps (TinyAssistantData), one after another. Each
/// step's type gives its task: point at a HUD button, open a dialog or popup and point at an
/// object in it, point at a city building, or let an NPC speak; a task's Finish starts the next.
/// </summary>
public class TinyAssistantProxy
{
    public enum AssistantType
    {
        NONE,
        HUD_QUEST,
        HUD_ALLIANCE,
        HUD_SEARCH_MONSTER,
        HUD_KINGDOM,
        HUD_PLAYER,
        UI,
        POPUP_UI,
        FOCUS_BUILD,
        NPC_DIALOG,
    }

    private static TinyAssistantProxy _instance;

    public static TinyAssistantProxy Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TinyAssistantProxy();
            }
            return _instance;
        }
    }

    private readonly Queue<TinyAssistantData> _steps = new Queue<TinyAssistantData>();

    public TinyAssistantTask CurrentTask { get; private set; }

    public bool IsRunning
    {
        get { return CurrentTask != null; }
    }

    public void Start(List<TinyAssistantData> steps)
    {
        Stop();
        foreach (TinyAssistantData step in steps)
            _steps.Enqueue(step);
        Next();
    }

    /// <summary>Points at the HUD's monster search.</summary>
    public void StartKillMonsterGuide()
    {
        Start(new List<TinyAssistantData> { new TinyAssistantData { Type = AssistantType.HUD_SEARCH_MONSTER } });
    }

    /// <summary>Points at the lord's portrait, where the talents are.</summary>
    public void StartTalentGuide()
    {
        Start(new List<TinyAssistantData> { new TinyAssistantData { Type = AssistantType.HUD_PLAYER } });
    }

    /// <summary>Points at the war hall, where the tactics are made.</summary>
    public void StartTacticsGuide()
    {
        Start(new List<TinyAssistantData> { new TinyAssistantData { Type = AssistantType.FOCUS_BUILD, Param1 = "war_rally" } });
    }

    public void Next()
    {
        CurrentTask = null;
        if (_steps.Count == 0)
            return;
        TinyAssistantData data = _steps.Dequeue();
        TinyAssistantTask task = CreateTask(data.Type);
        task.Data = data;
        CurrentTask = task;
        task.Execute();
    }

    public void Stop()
    {
        _steps.Clear();
        if (CurrentTask != null)
            CurrentTask.Dipose();
        CurrentTask = null;
    }

    static TinyAssistantTask CreateTask(AssistantType type)
    {
        switch (type)
        {
            case AssistantType.HUD_QUEST:
            case AssistantType.HUD_ALLIANCE:
            case AssistantType.HUD_SEARCH_MONSTER:
            case AssistantType.HUD_KINGDOM:
            case AssistantType.HUD_PLAYER:
                return new TinyAssistantHUDTask();
            case AssistantType.UI:
                return new TinyAssistantUITask();
            case AssistantType.POPUP_UI:
                return new TinyAssistantPopupUITask();
            case AssistantType.FOCUS_BUILD:
                return new TinyAssistantFocusBuildTask();
            case AssistantType.NPC_DIALOG:
                return new TinyAssistantNpcDialogTask();
        }
        return new TinyAssistantTask();
    }
}
