using System.IO;
using Xunit;

namespace Solmeza.Tests
{
    public class ProfileTests : AppTest
    {
        [Fact]
        public void Scratch()
        {
            var log = new System.Text.StringBuilder(); Host.Show();
            foreach (var c in File.ReadAllLines("/tmp/p8-cmds.txt"))
            {
                if (c.Trim().Length == 0) continue;
                if (c.StartsWith("~")) { for (int i = 0; i < 20 && !Host.Show().Contains("=== " + c.Substring(1)); i++) Run("wait"); log.AppendLine("~" + Host.Show().Split('\n')[0]); continue; }
                bool full = c.StartsWith("!"); string cmd = c.TrimStart('!');
                if (cmd.Contains("#")) { var parts = cmd.Split('#'); cmd = parts[0] + Find(parts[1]) + parts[2]; }
                log.AppendLine("> " + cmd);
                try { var o = Run(cmd); log.AppendLine(full ? o : string.Join("\n", System.Linq.Enumerable.Where(o.Split('\n'), l => l.StartsWith("===") || !System.Text.RegularExpressions.Regex.IsMatch(l, @"^\s*\d+\.")))); } catch (System.Exception e) { log.AppendLine(e.ToString()); break; }
            }
            lock (ServerLines) { log.AppendLine("SERVER:\n" + string.Join("\n", ServerLines)); }
            File.WriteAllText("/tmp/p8-scratch.txt", log.ToString());
        }
    }
}
