using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;
using Xunit;

// Part 13: the tutorial and its record, the tiny assistant's guides, the go-to manager.
public class Part13TasksTutorialTests : IDisposable
{
    public Part13TasksTutorialTests()
    {
        PlayerData.inst.hostPlayer.SetUid(1301);
    }

    public void Dispose()
    {
        TutorialManager.Instance.Terminate();
        TinyAssistantProxy.Instance.Stop();
        LinkerHub.Instance.DisposeHintAnyway();
        NewTutorial.Instance.SetTutorialProgress(new NewTutorialRecord());
        NewTutorial.Instance.DataSource = null;
        UIManager.inst.CloseAllPopup();
        PlayerLoop.Tick(0.02f);
    }

    private static void UseTutorials(string json)
    {
        NewTutorial.Instance.DataSource = NewTutorialDataSource.Decode(Utils.Json2Object(json, true) as Hashtable);
    }

    private static Transform HintUnder(GameObject target)
    {
        foreach (Transform child in target.transform)
        {
            if (child.name.StartsWith("LinkerHint"))
                return child;
        }
        return null;
    }

    [Fact]
    public void TutorialResumesAtTheRecordedStepAndRecordsASkippedStepAsFinished()
    {
        UseTutorials("{\"pipeline\":{\"Tutorial_test\":[\"Tutorial_test.1\",\"Tutorial_test.2\"]}," +
            "\"steps\":{\"Tutorial_test.1\":{\"mode\":\"CLICK\",\"parent\":\"NoSuchTarget\"}," +
            "\"Tutorial_test.2\":{\"mode\":\"CLICK\",\"parent\":\"NoSuchTarget\"}}}");
        NewTutorialRecord record = NewTutorial.Instance.GetNewRecord();
        record.currentProcess["Tutorial_test"] = "Tutorial_test.2";
        NewTutorial.Instance.SetTutorialProgress(record);
        int finished = 0;
        Action onFinished = () => finished++;
        TutorialManager.Instance.onTutotialFinished += onFinished;
        try
        {
            CitadelSystem.inst.CheckTutorial();

            Assert.True(TutorialManager.Instance.IsRunning);
            Assert.Equal("Tutorial_test.2", TutorialManager.Instance.CurrentStep.name);

            // The step's target never shows: after 7 seconds the step is skipped for good.
            for (int i = 0; i < 9; i++)
                PlayerLoop.Tick(1f);
        }
        finally
        {
            TutorialManager.Instance.onTutotialFinished -= onFinished;
        }

        Assert.False(TutorialManager.Instance.IsRunning);
        Assert.Equal(1, finished);
        Assert.Equal("finished", NewTutorial.Instance.GetRecordPoint("Tutorial_test"));
        CitadelSystem.inst.CheckTutorial();
        Assert.False(TutorialManager.Instance.IsRunning);
    }

    [Fact]
    public void TutorialNotBegunOrFinishedDoesNotStartByItself()
    {
        UseTutorials("{\"pipeline\":{\"Tutorial_a\":[\"Tutorial_a.1\"],\"Tutorial_b\":[\"Tutorial_b.1\"]}," +
            "\"steps\":{\"Tutorial_a.1\":{\"mode\":\"CLICK\",\"parent\":\"x\"},\"Tutorial_b.1\":{\"mode\":\"CLICK\",\"parent\":\"x\"}}}");
        NewTutorialRecord record = NewTutorial.Instance.GetNewRecord();
        record.currentProcess["Tutorial_b"] = "finished";
        NewTutorial.Instance.SetTutorialProgress(record);

        CitadelSystem.inst.CheckTutorial();
        Assert.False(TutorialManager.Instance.IsRunning);

        NewTutorial.Instance.StartPipeline("Tutorial_b");
        Assert.False(TutorialManager.Instance.IsRunning);
        NewTutorial.Instance.StartPipeline("Tutorial_a");
        Assert.Equal("Tutorial_a.1", TutorialManager.Instance.CurrentStep.name);
    }

    [Fact]
    public void AssistantGuidePointsAtTheHudButtonThenLetsTheNpcSpeak()
    {
        UIManager.inst.ShowPublicHUD();
        PlayerLoop.Tick(0.02f);
        GameObject questBtn = UIManager.inst.publicHUD.mQuestBtn.gameObject;

        TinyAssistantProxy.Instance.Start(new List<TinyAssistantData>
        {
            new TinyAssistantData { Type = TinyAssistantProxy.AssistantType.HUD_QUEST },
            new TinyAssistantData { Type = TinyAssistantProxy.AssistantType.NPC_DIALOG, Param1 = "npc_line_1" },
        });

        Assert.NotNull(HintUnder(questBtn));
        Assert.IsType<TinyAssistantHUDTask>(TinyAssistantProxy.Instance.CurrentTask);

        UICamera.Click(questBtn);
        PlayerLoop.Tick(0.02f);

        Assert.Null(HintUnder(questBtn));
        NpcDialogPopup npc = UIManager.inst.GetPopup("GroupQuest/NpcDialogPopup") as NpcDialogPopup;
        Assert.NotNull(npc);
        Assert.Equal("npc_line_1", npc.content.text);

        UICamera.Click(npc.gameObject);

        Assert.False(UIManager.inst.IsPopupExist("GroupQuest/NpcDialogPopup"));
        Assert.False(TinyAssistantProxy.Instance.IsRunning);
    }

    [Fact]
    public void GoToPointsTheHintAtTheNamedObject()
    {
        GameObject target = new GameObject(GoToManager.Generic.AllianceBtn);
        try
        {
            GoToManager.Instance.GoToGeneric(GoToManager.Generic.AllianceBtn);

            Assert.NotNull(HintUnder(target));
        }
        finally
        {
            UnityEngine.Object.Destroy(target);
        }
    }
}
