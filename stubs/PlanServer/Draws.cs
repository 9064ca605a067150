/*
 * Part of the stand-in plan server (see PlanServer.cs). Draws and plans, all derived, never stored
 * as answers: a draw's five digits come from the lottery id and the issue; a plan's prediction
 * for a round comes from the plan name, the planner, the lottery, the period count and the round's
 * first issue. A round lasts up to phasecount issues and ends at the first hit.
 */
using Socket.DataPackRecive;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PlanServer
{
    public class Draw
    {
        public int issue;
        public int[] digits;
        public DateTime time;

        public string Number
        {
            get { return string.Join(",", digits); }
        }
    }

    public class Lottery
    {
        public string id;
        public string name;
        public int interval;
        public List<Draw> draws = new List<Draw>();
        public DateTime next_time;

        public Draw Last
        {
            get { return draws[draws.Count - 1]; }
        }

        /// <summary>
        /// Draws the next issue; the history keeps the last 300.
        /// </summary>
        public Draw DrawNext(DateTime now)
        {
            int issue = draws.Count == 0 ? 1000 : Last.issue + 1;
            var random = Draws.Random("draw", id, issue.ToString());
            var draw = new Draw { issue = issue, time = now, digits = Enumerable.Range(0, 5).Select(_ => random.Next(10)).ToArray() };
            draws.Add(draw);
            if (draws.Count > 300)
            {
                draws.RemoveAt(0);
            }
            next_time = now.AddSeconds(interval);
            return draw;
        }
    }

    public static class Draws
    {
        /// <summary>
        /// A random sequence fixed by its key (FNV-1a of the joined parts).
        /// </summary>
        public static Random Random(params string[] parts)
        {
            uint hash = 2166136261;
            foreach (char c in string.Join("|", parts))
            {
                hash = (hash ^ c) * 16777619;
            }
            return new Random((int)hash);
        }

        /// <summary>
        /// Which digits a plan looks at, and how many picks it makes: "前二单式40注" picks 40
        /// pairs of the first two digits; otherwise the first of 万千百十个 names one digit
        /// (中三 the middle, 后三/前三 the last or first) and five digits are picked.
        /// </summary>
        public static (int[] positions, int picks) Kind(string planname)
        {
            var direct = Regex.Match(planname, @"([前后])二单式(\d+)注");
            if (direct.Success)
            {
                return (direct.Groups[1].Value == "前" ? new[] { 0, 1 } : new[] { 3, 4 }, int.Parse(direct.Groups[2].Value));
            }
            int position = "万千百十个".IndexOf(planname.FirstOrDefault(c => "万千百十个".Contains(c)));
            if (position < 0)
            {
                position = planname.StartsWith("中") ? 2 : planname.StartsWith("后") ? 4 : 0;
            }
            return (new[] { position }, 5);
        }

        public static string Predict(string lid, string planer, string planname, string phasecount, int issue)
        {
            var (positions, picks) = Kind(planname);
            var random = Random("plan", lid, planer, planname, phasecount, issue.ToString());
            if (positions.Length == 2)
            {
                var pairs = Enumerable.Range(0, 100).OrderBy(_ => random.Next()).Take(picks).OrderBy(n => n);
                return string.Concat(pairs.Select(n => n.ToString("00") + " "));
            }
            return string.Concat(Enumerable.Range(0, 10).OrderBy(_ => random.Next()).Take(picks).OrderBy(n => n));
        }

        public static bool Hit(string planname, string prediction, Draw draw)
        {
            var (positions, _) = Kind(planname);
            if (positions.Length == 2)
            {
                return prediction.Contains(draw.digits[positions[0]] + "" + draw.digits[positions[1]] + " ");
            }
            return prediction.Contains(draw.digits[positions[0]].ToString());
        }

        /// <summary>
        /// Walks the history in rounds. Closed rounds become rows; the open round at the end is
        /// the prediction for the coming issues.
        /// </summary>
        public static PlanResult Plan(Lottery lottery, string planer, string planname, string phasecount)
        {
            int cycle = Math.Max(1, int.TryParse(phasecount, out var n) ? n : 1);
            var result = new PlanResult { planname = planname };
            int first = lottery.draws[0].issue, last = lottery.Last.issue;
            for (int start = first; ;)
            {
                string prediction = Predict(lottery.id, planer, planname, phasecount, start);
                bool win = false;
                int end = start;
                for (; end < start + cycle; end++)
                {
                    if (end > last)
                    {
                        result.num = start + "-" + (start + cycle - 1);
                        result.plan = prediction;
                        return result;
                    }
                    if (win = Hit(planname, prediction, lottery.draws[end - first]))
                    {
                        break;
                    }
                }
                end = Math.Min(end, start + cycle - 1);
                result.rows.Add(new PlanRow { num = start + "-" + end, plan = prediction, number = lottery.draws[end - first].Number, win = win });
                start = end + 1;
            }
        }

        /// <summary>
        /// Current and longest win and lose streaks over the closed rounds, and the win rate in
        /// whole percent.
        /// </summary>
        public static Omission Analyse(PlanResult plan, string phasecount, DateTime updated)
        {
            int win = 0, fail = 0, maxWin = 0, maxFail = 0;
            foreach (var row in plan.rows)
            {
                win = row.win ? win + 1 : 0;
                fail = row.win ? 0 : fail + 1;
                maxWin = Math.Max(maxWin, win);
                maxFail = Math.Max(maxFail, fail);
            }
            int rate = plan.rows.Count == 0 ? 0 : plan.rows.Count(r => r.win) * 100 / plan.rows.Count;
            return new Omission
            {
                planName = plan.planname,
                cycle = phasecount + "期",
                winProbability = rate.ToString(),
                win = win.ToString(),
                maxWin = maxWin.ToString(),
                fail = fail.ToString(),
                maxFail = maxFail.ToString(),
                updateTime = updated.ToString("yyyy-MM-dd HH:mm:ss")
            };
        }
    }
}
