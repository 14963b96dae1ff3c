using System;
using System.Reflection;
using Xunit;
using Xunit.Abstractions;

public class ZzStabProbe
{
    private readonly ITestOutputHelper _out;
    public ZzStabProbe(ITestOutputHelper o) { _out = o; }

    private void Dump(string when)
    {
        var rm = RequestManager.inst;
        var t = typeof(RequestManager);
        object sending = t.GetField("_sending", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rm);
        object waiting = t.GetField("_waitingRetry", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rm);
        var q = (System.Collections.ICollection)t.GetField("_queue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rm);
        string act = sending == null ? "-" : (string)sending.GetType().GetField("action").GetValue(sending);
        System.IO.File.AppendAllText("/tmp/stabprobe/log.txt", when + ": sending=" + act + " waiting=" + waiting + " queue=" + q.Count + "\n");
    }

    [Fact]
    public void Probe()
    {
        Dump("start");
        using (var t = new Part08Alliance1v1Tests()) { try { t.PersonalRankListsThePlayersFromTheServer(); } catch (Exception e) { Dump("ex " + e.Message); } Dump("after rank"); }
        Dump("disposed rank");
        using (var t = new Part08Alliance1v1Tests()) { try { t.MainDialogShowsTheViewOfTheStage(1, false, false, "_signupView"); } catch (Exception e) { Dump("ex " + e.Message); } Dump("after main"); }
        Dump("disposed main");
        using (var t = new Part08Alliance1v1Tests()) { try { t.FightingViewEntersTheBattleOverTheMatchServer(); } catch (Exception e) { Dump("ex " + e.Message); } Dump("after fight"); }
        Dump("disposed fight");
        UnityEngine.PlayerLoop.Tick(0.02f);
        System.Threading.Thread.Sleep(3000);
        for (int i = 0; i < 50; i++) { UnityEngine.PlayerLoop.Tick(0.02f); System.Threading.Thread.Sleep(20); }
        Dump("later");
    }
}
