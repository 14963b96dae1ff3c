using System;
using System.Reflection;
using Xunit;

public class ZzStabProbe
{
    private static void Dump(string when)
    {
        var db = DB.DBManager.inst.DB_Item;
        var f = db.GetType().GetField("onDataChanged", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
        Delegate d = f == null ? null : f.GetValue(db) as Delegate;
        string s = d == null ? "none" : string.Join(",", Array.ConvertAll(d.GetInvocationList(), x => x.Method.DeclaringType.Name + "." + x.Method.Name));
        System.IO.File.AppendAllText("/tmp/stabprobe/log.txt", when + ": " + (f == null ? "nofield " : "") + s + "\n");
    }

    [Fact]
    public void Probe()
    {
        Dump("start");
        try { new Part26GoldBoxTests().GoldBox_HudOpensTheMainDialogAndADrawUpdatesTheScore(); } catch (Exception e) { Dump("ex " + e.Message); }
        Dump("after goldbox");
        foreach (var d in UnityEngine.Object.FindObjectsOfType<GoldBoxMainDialog>())
            System.IO.File.AppendAllText("/tmp/stabprobe/log.txt", "dlg " + d.name + " destroyed=" + (d == null) + " state=" + d._state.currentState + "\n");
    }
}
