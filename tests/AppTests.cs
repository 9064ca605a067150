using PelbeNor.Common;
using PelbeNor.Model;
using Socket.DataPackRecive;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The app's own logic that has no WPF type in its file, linked from PelbeNor.
    /// </summary>
    public class AppTests
    {
        private static PlanResult Plan(string name, string prediction, params bool[] wins)
        {
            return new PlanResult
            {
                planname = name,
                num = "1010-1011",
                plan = prediction,
                rows = wins.Select((w, i) => new PlanRow { num = (1000 + i) + "-" + (1000 + i), plan = "old", number = "1,2,3,4,5", win = w }).ToList()
            };
        }

        [Fact]
        public void PlanDataKeepsOnePlanPerNameAndRendersEveryChange()
        {
            var data = new PlanData();
            var changes = 0;
            data.PlanDataChange += d => changes++;

            data.Add(Plan("万位定胆", "13579", true, false));
            data.Add(Plan("万位定胆", "02468", true, true, false));
            data.Add(Plan("前二单式40注", string.Concat(Enumerable.Range(10, 40).Select(n => n + " ")), false));
            Assert.Equal(new[] { "万位定胆  中2/3  66%", "前二单式40注  中0/1  0%" }, data.retCalcedData());
            var text = data.ToStringToView();
            Assert.DoesNotContain("13579", text);
            Assert.Contains("1010-1011期 02468 等开", text);
            // The copy button takes the last run of 40 or more numbers: the coming prediction.
            var runs = new Regex(@"(\d{2,3} ){40,600}").Matches(text);
            Assert.StartsWith("10 11 ", runs[runs.Count - 1].Value);

            data.Remove("万位定胆");
            Assert.Single(data.retCalcedData());
            data.SetAllPlan(new List<PlanResult> { Plan("个位定胆", "12345") });
            Assert.Equal("个位定胆  中0/0  0%", data.retCalcedData().Single());
            data.Dis();
            Assert.Empty(data.retCalcedData());
            Assert.Equal("", data.ToStringToView());
            Assert.Equal(6, changes);
        }

        [Fact]
        public void FavouritesAreNullUntilSavedAndThenReadBack()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            ConfigHelper.ReadConfig();
            Assert.Null(ConfigHelper.config);

            ConfigHelper.config = new Config();
            ConfigHelper.config.cPlans.Add(new CollectedPlan { num = 1, lotteryName = "重庆时时彩", planName = "期数1-计划员一号-万位定胆", updateTime = "2026-12-18 10:00:00" });
            ConfigHelper.SaveConfig();
            ConfigHelper.config = null;
            ConfigHelper.ReadConfig();
            Assert.Equal("期数1-计划员一号-万位定胆", ConfigHelper.config.cPlans.Single().planName);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void MembersAreOrderedByNumericId()
        {
            var users = new List<UserItem> { new UserItem { id = "10" }, new UserItem { id = "9" }, new UserItem { id = "100" } };
            users.Sort(new UserComparer());
            Assert.Equal(new[] { "9", "10", "100" }, users.Select(u => u.id));
        }
    }
}
