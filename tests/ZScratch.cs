using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ZScratch : GameTest
{
    static void P(string s) { File.AppendAllText("/tmp/g2/out.txt", s + "\n"); }
    static string S() { var p = Player.Instance; return $"f{Engine.FrameCount} pos {p.transform.position.x:0.00},{p.transform.position.y:0.00} scale {p.transform.localScale.y} anim {PlayerAnimator.currentState} grav {p.PlayerGravityModeRef.CurrentGravity} ts {Time.timeScale} loose {Find("LooseScreen") != null} mode {p.DoAction?.Method.Name}"; }

    [Fact]
    public void Explore()
    {
        File.WriteAllText("/tmp/g2/out.txt", "");
        foreach (var sc in new[]{"LevelOne","LevelTwo"}) {
        Load(sc);
        Do("press E");
        for (int i = 0; i < 30; i++) { Engine.Step(10); P(S()); } }
    }
}
