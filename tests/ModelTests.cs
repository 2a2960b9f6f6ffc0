/*
 * Checks the GUI tabs' statistics models against the example report, which the static constructor
 * parses once and adds to the shared ReportPool. Each test creates fresh models and passes them to
 * Refresh, which selects one hero in every model, refreshes them, and then pumps the dispatcher so
 * the queued work has finished before the asserts read Values. Rows are flattened to strings with
 * Row so that whole tables compare in one assert. Two tests add a record to the shared report for
 * a moment and remove it in a finally block. The last test writes a separately parsed report
 * through WodlogArchive and reads it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using WodlogLibrary;
using WodlogWpfGui;
using WodlogWpfGui.Models;
using WodlogWpfGui.Models.Structs;
using Xunit;

namespace WodlogTests
{
    /// <summary>
    /// The tabs' models as MainWindow.InitializeViewModels creates them, over
    /// the example report. Every live model waits on the dispatcher when the
    /// pool changes, which never returns on Mono: the pool is filled once,
    /// before the first model is created, and changed no more.
    /// </summary>
    public class ModelTests
    {
        #region Helpers
        /// <summary>
        /// The one report every model test reads; a test that adds records to it must remove them
        /// again, or later tests see different rows.
        /// </summary>
        private static readonly Report Example;

        /// <summary>
        /// Runs before the first test of the class creates a model.
        /// </summary>
        static ModelTests()
        {
            ParseError[] errors;
            // The parse errors are not checked here, because ReportTests already asserts that this
            // text parses without errors.
            Example = ReportTests.ParseNew(ReportTests.ReadData("Goblinplage.txt"), out errors);
            ReportPool.Instance.Add(Example);
        }

        private static Hero HeroNamed(string name)
        {
            // Single throws when no hero or more than one has the name, so a misspelt name fails
            // the test at once instead of selecting nothing; monsters cannot be found, because the
            // factory enumerates only the heroes of the attackers' status tables.
            return Example.HeroFactory.Single(x => x.Name == name);
        }

        /// <summary>
        /// Runs what the models' Refresh queued on this thread's dispatcher.
        /// </summary>
        private static void PumpDispatcher()
        {
            DispatcherFrame frame = new DispatcherFrame();
            // SystemIdle is the lowest dispatcher priority, so every operation queued at a higher
            // priority runs before this one ends the frame.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() => frame.Continue = false));
            // PushFrame runs a nested message loop on this thread until the callback above sets
            // Continue to false.
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Selects the hero in the models and refreshes them, as the tab's
        /// QueryBaseViewModel does.
        /// </summary>
        private static void Refresh(string heroName, params IQueryBaseModel[] models)
        {
            foreach (IQueryBaseModel model in models)
            {
                // The selection is set before Refresh, because the refresh reads it.
                model.SelectedHeroes = new[] { HeroNamed(heroName) };
                model.Refresh();
            }
            // One pump after all models are refreshed runs the queued work of all of them
            // together.
            PumpDispatcher();
        }

        private static string Row<TKey, TValue>(KeyValuePair<TKey, TValue[]> row)
        {
            // Joins the values with spaces, for example key Fechtwaffen with values 29, 30 and 31
            // gives "Fechtwaffen: 29 30 31"; each value is formatted with ToString under the
            // current culture.
            return row.Key + ": " + String.Join(" ", row.Value);
        }
        #endregion Helpers

        [Fact]
        public void OverviewCountsSkillsInitiativeAndDamage()
        {
            SkillCountModel skills = new SkillCountModel();
            InitiativeSumModel initiative = new InitiativeSumModel();
            DamageSumModel damage = new DamageSumModel();
            Refresh("Adalbert", skills, initiative, damage);

            // A new Skill matches the model's key because Skill.Equals compares only the names.
            Assert.Equal(new[] { new KeyValuePair<Skill, int>(new Skill("Fechtwaffen"), 2) }, skills.Values.ToArray());
            Assert.Equal(new[] { "Aktion 1: 21 22 23 2" }, initiative.Values.Select(Row).ToArray());
            Assert.Equal(new[] { "Schneidschaden: 11 2" }, damage.Values.Select(Row).ToArray());
        }

        [Fact]
        public void OffensiveShowsThrowsHitsAndDamageOfTheHerosSkills()
        {
            SkillThrowModel throws = new SkillThrowModel();
            SkillHitCountModel hits = new SkillHitCountModel();
            SkillDamageModel damage = new SkillDamageModel();
            Refresh("Adalbert", throws, hits, damage);

            Assert.Equal(new[] { "Fechtwaffen: 29 30 31" }, throws.Values.Select(Row).ToArray());
            Assert.Equal(new[] { "Fechtwaffen: 2 0 0 0 1" }, hits.Values.Select(Row).ToArray());
            // Replacing commas turns "5,5" into "5.5", so the decimal value compares the same
            // under cultures that use a comma separator.
            Assert.Equal(new[] { "Fechtwaffen: 5 5.5 6" }, damage.Values.Select(x => Row(x).Replace(',', '.')).ToArray());
        }

        [Fact]
        public void DefensiveShowsTheHeroAsTarget()
        {
            DefensiveThrowModel throws = new DefensiveThrowModel();
            DefensiveHitCountModel hits = new DefensiveHitCountModel();
            DefensiveDamageModel damage = new DefensiveDamageModel();
            Refresh("Thorambur", throws, hits, damage);

            Assert.Equal(new[] { "Zauber: 11 11 11" }, throws.Values.Select(Row).ToArray());
            Assert.Equal(new[] { "Zauber: 1 0 0 0 0" }, hits.Values.Select(Row).ToArray());
            Assert.Equal(new[] { "Eisgeschoss (Eiskristall): 5 5 5" }, damage.Values.Select(Row).ToArray());

            // A target that carries no throw gives none to the throw statistics
            Attack unthrown = new Attack(HeroNamed("Adalbert"), 10, 1, AttackType.Magic, new Skill("Eisgeschoss"), 12);
            unthrown.Targets.Add(new Target(HeroNamed("Thorambur"), null, null, SuccessType.Hit));
            Example.Records.Add(unthrown);
            try
            {
                // A new model is created so that it reads the records with the added attack
                // included.
                DefensiveThrowModel throwsWithUnthrown = new DefensiveThrowModel();
                Refresh("Thorambur", throwsWithUnthrown);
                Assert.Equal(new[] { "Zauber: 11 11 11" }, throwsWithUnthrown.Values.Select(Row).ToArray());
            }
            finally
            {
                // Removing the attack in finally leaves the shared report unchanged even when the
                // assert fails.
                Example.Records.Remove(unthrown);
            }
        }

        [Fact]
        public void HitAndManaPointsArePerRound()
        {
            HitpointModel hitpoints = new HitpointModel();
            ManapointModel manapoints = new ManapointModel();
            Refresh("Thorambur", hitpoints, manapoints);

            // There is one row per status table, so round 2 of level 1 appears twice; the values
            // match the hit points that ReportTests reads for the same hero.
            Assert.Equal(new[] { "L1 R1 15", "L1 R2 10", "L1 R2 13" },
                         hitpoints.Values.Select(x => x.Source.ToShortString() + " " + x.Value).ToArray());
            Assert.Equal(new[] { 8, 8, 8 }, manapoints.Values.Select(x => x.Value).ToArray());

            // A level parsed while the tab reads its rows leaves the rows as the refresh read them
            RoundAction parsed = new RoundAction(HeroNamed("Thorambur"), 5, 1);
            using (IEnumerator<ValueSourcePair<int>> rows = hitpoints.Values.GetEnumerator())
            {
                rows.MoveNext();
                Example.Records.Add(parsed);
                try
                {
                    // Three rows were read at refresh, so a second row must still come, and the
                    // added record must not make MoveNext throw or stop early.
                    Assert.True(rows.MoveNext());
                }
                finally
                {
                    Example.Records.Remove(parsed);
                }
            }
        }

        [Fact]
        public void HeroListShowsTheReportsHeroes()
        {
            HeroListModel heroes = new HeroListModel();
            // No hero is selected here, and the list still holds the report's heroes.
            heroes.Refresh();
            PumpDispatcher();

            // The order is the order in which the factory first counted each hero.
            Assert.Equal(new[] { "Adalbert", "Thorambur", "Wildhund (Welpe)" }, heroes.Values.Select(x => x.Name).ToArray());
        }

        [Fact]
        public void ArchiveRoundTripKeepsReportHeroesAndTab()
        {
            ParseError[] errors;
            // A report of its own is parsed so the archive never touches the shared example.
            Report report = ReportTests.ParseNew(ReportTests.ReadData("Goblinplage.txt"), out errors);
            WodlogArchive archive = new WodlogArchive();
            archive.Version = "0.1.0.0";
            archive.Report = report;
            archive.SelectedHeroes = new[] { "Thorambur" };
            archive.SelectedTab = "Defensiv";
            archive.Compression = WodlogArchive.CompressionType.BZip2;
            MemoryStream written = new MemoryStream();
            archive.Stream = written;
            archive.WriteTo();

            WodlogArchive opened = new WodlogArchive();
            // The reader gets a fresh stream over the written bytes, which starts at position 0;
            // the written stream's position stands at its end.
            opened.Stream = new MemoryStream(written.ToArray());
            // The compression type is set to the same type that was used for writing.
            opened.Compression = WodlogArchive.CompressionType.BZip2;
            opened.ReadFrom();

            Assert.Equal(report.ToString(), opened.Report.ToString());
            // The records are compared only by count, not one by one.
            Assert.Equal(report.Records.Count, opened.Report.Records.Count);
            Assert.Equal(new[] { "Adalbert", "Thorambur", "Wildhund (Welpe)" }, opened.Report.HeroFactory.Select(x => x.Name).ToArray());
            Assert.Equal(new[] { "Thorambur" }, opened.SelectedHeroes);
            Assert.Equal("Defensiv", opened.SelectedTab);
            Assert.Equal("0.1.0.0", opened.Version);
        }
    }
}
