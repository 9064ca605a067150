/*
 * The plans chosen on the plan page with their latest results. Every change raises PlanDataChange;
 * ToStringToView gives the text the page shows and copies from (each plan's closed rounds, then
 * its prediction for the coming issues), and retCalcedData one line per plan with its hit count.
 */
using Socket.DataPackRecive;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelbeNor.Model
{
    public class PlanData
    {
        private readonly List<PlanResult> plans = new List<PlanResult>();
        private readonly List<string> calcedData = new List<string>();

        public event Action<PlanData> PlanDataChange;

        /// <summary>
        /// 加入或更新一个计划
        /// </summary>
        public void Add(PlanResult result)
        {
            plans.RemoveAll(p => p.planname == result.planname);
            plans.Add(result);
            Changed();
        }

        public void Remove(string planKey)
        {
            plans.RemoveAll(p => p.planname == planKey);
            Changed();
        }

        public void SetAllPlan(List<PlanResult> all)
        {
            plans.Clear();
            plans.AddRange(all);
            Changed();
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Dis()
        {
            plans.Clear();
            Changed();
        }

        public string ToStringToView()
        {
            var text = new StringBuilder();
            lock (this)
            foreach (var plan in plans)
            {
                text.AppendLine("【" + plan.planname + "】");
                foreach (var row in plan.rows)
                {
                    text.AppendLine(row.num + "期 " + row.plan + " 开" + row.number + " " + (row.win ? "中" : "挂"));
                }
                text.AppendLine(plan.num + "期 " + plan.plan + " 等开");
                text.AppendLine();
            }
            return text.ToString();
        }

        /// <summary>
        /// 每个计划一行：名称、中的轮数/总轮数、命中率
        /// </summary>
        public List<string> retCalcedData()
        {
            return calcedData;
        }

        private void Changed()
        {
            lock (calcedData)
            {
                calcedData.Clear();
                foreach (var plan in plans)
                {
                    int win = plan.rows.Count(r => r.win);
                    int rate = plan.rows.Count == 0 ? 0 : win * 100 / plan.rows.Count;
                    calcedData.Add(plan.planname + "  中" + win + "/" + plan.rows.Count + "  " + rate + "%");
                }
            }
            PlanDataChange?.Invoke(this);
        }
    }
}
