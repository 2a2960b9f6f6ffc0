/*
 * Parses report texts from the test assembly's embedded resources and checks the records, heroes
 * and errors the parser produces. ParseNew takes the same steps the editor does: it creates the
 * report from the text, checks the header, then parses the text. The tests cover a full example
 * level, a second level that is added to the report and a report of another dungeon that is
 * refused, unreadable lines reported as errors, failure kinds chosen by the defence skill, and
 * rows that produce no records.
 */
using System.IO;
using System.Linq;
using WodlogLibrary;
using Xunit;

namespace WodlogTests
{
    public class ReportTests
    {
        #region Helpers
        internal static string ReadData(string name)
        {
            // An unknown resource name gives a null stream, and the StreamReader constructor then
            // throws, so the test fails at this point.
            using (StreamReader reader = new StreamReader(typeof(ReportTests).Assembly.GetManifestResourceStream(name)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Parses a text into a new report, as the editor does.
        /// </summary>
        internal static Report ParseNew(string text, out ParseError[] errors)
        {
            Report report = Report.New(text);
            string identifier;
            // New has already set the identifier, so this call only compares it with the same
            // text's identifier and returns true; when the text has no identifier, both calls
            // leave it null.
            report.ParseHeader(text, out identifier);
            report.Parse(text, out errors);
            return report;
        }

        private static Target[] Targets(Report report)
        {
            // Targets come in record order, attack after attack, so the last one belongs to the
            // last attack.
            return report.Records.OfType<Attack>().SelectMany(x => x.Targets).ToArray();
        }
        #endregion Helpers

        [Fact]
        public void ExampleLevelGivesWhatTheFormatSays()
        {
            ParseError[] errors;
            Report report = ParseNew(ReadData("Goblinplage.txt"), out errors);

            Assert.Empty(errors);
            Assert.Equal("14.04.2026 18:43 - Die Goblinplage", report.ToString());
            Assert.Equal(new[] { "Adalbert", "Thorambur", "Wildhund (Welpe)" }, report.HeroFactory.Select(x => x.Name));

            AttackerData[] data = report.Records.OfType<AttackerData>().ToArray();
            // There is one AttackerData per status table; round 2 of level 1 has two tables.
            Assert.Equal(new[] { "L1 R1", "L1 R2", "L1 R2" }, data.Select(x => x.Source.ToShortString()));
            Assert.Equal(new[] { 15, 10, 13 }, data.Select(x => x.DataSets.Single(s => s.Hero.Name == "Thorambur").Hitpoints));

            Attack[] attacks = report.Records.OfType<Attack>().ToArray();
            Assert.Equal(4, attacks.Length);
            // Except compares by reference, because Attack does not override Equals, so removing
            // the four attacks leaves the single plain round action.
            RoundAction heal = report.Records.OfType<RoundAction>().Except(attacks).Single();
            Assert.Equal("Thorambur", heal.Actor.Name);
            Assert.Equal(12, heal.Initiative);
            Assert.Equal(1, heal.ActionNumber);

            Target first = attacks[0].Targets.Single();
            Assert.Equal(AttackType.Melee, attacks[0].AttackType);
            Assert.Equal(new Skill("Fechtwaffen"), attacks[0].Skill);
            Assert.Equal(29, attacks[0].Throw);
            Assert.Equal(SuccessType.Hit, first.Success);
            Assert.False(first.Dead);
            Assert.Equal(5, first.Damages.Single().Damage);
            Assert.Equal(2, first.Damages.Single().Absorbed);
            Assert.Equal(DamageType.Schneidschaden, first.Damages.Single().DamageType);

            Assert.Equal(new Skill("Eisgeschoss (Eiskristall)"), attacks[1].Skill);
            Assert.Equal(AttackType.Magic, attacks[1].AttackType);
            Assert.Equal(new[] { SuccessType.Dodge, SuccessType.Hit }, attacks[1].Targets.Select(x => x.Success).ToArray());
            DamageEntry ice = attacks[1].Targets[1].Damages.Single();
            Assert.Equal("Thorambur", attacks[1].Targets[1].TargetHero.Name);
            Assert.Equal(DamageType.Eisschaden, ice.DamageType);
            // This damage carries no absorbed value, so Absorbed stays null rather than 0.
            Assert.Null(ice.Absorbed);

            Assert.Equal(SuccessType.Block, attacks[2].Targets.Single().Success);
            Assert.Equal(18, attacks[2].Targets.Single().Throw);
            Assert.True(attacks[3].Targets.Single().Dead);
            // Both targets are the same object because the factory hands out one Hero per unit
            // name.
            Assert.Same(first.TargetHero, attacks[3].Targets.Single().TargetHero);
        }

        [Fact]
        public void SecondLevelAddsItsRecordsAndAnotherReportIsRefused()
        {
            ParseError[] errors;
            Report report = ParseNew(ReadData("Goblinplage.txt"), out errors);
            // Only the level line changes and the identifier stays, so ParseHeader accepts the
            // text.
            string level2 = ReadData("Goblinplage.txt").Replace("Level 1", "Level 2");
            string other = ReadData("Drachenhort.txt");
            string identifier;

            Assert.True(report.ParseHeader(level2, out identifier));
            report.Parse(level2, out errors);
            // Eight is the four attacks of each level.
            Assert.Equal(8, report.Records.OfType<Attack>().Count());
            Assert.Equal("L2 R2", report.Records.OfType<AttackerData>().Last().Source.ToShortString());
            // The second level names the same heroes, and GetHero does not count any of them
            // twice.
            Assert.Equal(3, report.HeroFactory.Count());

            Assert.False(report.ParseHeader(other, out identifier));
            // The out parameter still returns the refused text's identifier, while the report
            // keeps its own.
            Assert.Equal("15.04.2026 20:00 - Der Drachenhort", identifier);
            Assert.Equal("14.04.2026 18:43 - Die Goblinplage", report.ToString());
        }

        [Fact]
        public void UnreadableLinesAreErrors()
        {
            string text = ReadData("Drachenhort.txt")
                + "Aktion 2 von 2\tAdalbert greift im Nahkampf an (Fechtwaffen)\tDrache (Jung) (Hieb ausweichen/30): Erfolg\n"
                + "Initiative 8\n"
                + "Aktion 1 von 1\tAdalbert greift per Fernkampf an (Bogen/12)\tDrache (Jung) (9): Erfolg\n"
                + "7 Drachenschaden\n";
            ParseError[] errors;
            Report report = ParseNew(text, out errors);

            // Line numbers count the lines of the whole text; the errors fall on the first
            // appended attack line and on the final damage line, while the other appended lines
            // parse.
            Assert.Equal(new[] { 8, 11 }, errors.Select(x => x.LineNumber));
            Assert.Contains("Adalbert greift im Nahkampf an (Fechtwaffen)", errors[0].ToString());
            Assert.Contains("7 Drachenschaden", errors[1].ToString());
            // The unreadable damage line leaves the last attack's target without any damage entry.
            Assert.Empty(report.Records.OfType<Attack>().Last().Targets.Single().Damages);

            ParseNew("Kampfbericht: Freizeit-Helden\nAngreifer:\n", out errors);
            // A text made of only these two lines produces exactly one error.
            Assert.Single(errors);
        }

        [Fact]
        public void FailuresAreToldByTheDefenceSkill()
        {
            string text = ReadData("Drachenhort.txt")
                + "Drache (Jung) (Schwertparade/25): Fehlschlag\n"
                + "Drache (Jung) (30): Fehlschlag\n";
            ParseError[] errors;
            Report report = ParseNew(text, out errors);

            // The first target comes from the resource text; the appended "(Schwertparade/25)"
            // failure gives Parry, and "(30)", which names no skill, gives Miss.
            Assert.Equal(new[] { SuccessType.Dodge, SuccessType.Parry, SuccessType.Miss },
                         Targets(report).Select(x => x.Success).ToArray());
            Assert.Null(Targets(report).Last().Skill);
        }

        [Fact]
        public void RowsOutsideRoundsAndUnitsAreNoRecords()
        {
            string text = "Kampfbericht: Freizeit-Helden\n15.04.2026 20:00 - Der Drachenhort\nRunde 1\n"
                + "Angreifer:\n1\tAdalbert\t2\tVorne\t16\t3\tkerngesund\n2\tWildhund (Welpe)\t1\t\t\t\tversteckt\n"
                + "Verteidiger:\n1\tDrache (Jung)\t9\tVorne\t40\t0\tbereit zum Kampf\n"
                + "Aktion 1 von 1\tAdalbert wirkt Segen auf\tAdalbert\n"
                + "Initiative 12\n"
                + "Aktion 1 von 1\tDer Boden bebt\n"
                + "Aktion 1 von 2\tDrache (Jung) verseucht (Drachenpest/18)\tAdalbert (Zähigkeit/7): Erfolg\n"
                + "Aktion 2 von 2\tDrache (Jung) brüllt\n";
            ParseError[] errors;
            Report report = ParseNew(text, out errors);

            Assert.Empty(errors);
            // The hidden hound is still counted as a hero, and the defender's unit is not.
            Assert.Equal(new[] { "Adalbert", "Wildhund (Welpe)" }, report.HeroFactory.Select(x => x.Name));
            Assert.Equal("L1 R1", report.Records.OfType<AttackerData>().Single().Source.ToShortString());
            // Only the first hero's row produces a data set; the hound's row has empty value
            // fields.
            Assert.Equal("Adalbert", report.Records.OfType<AttackerData>().Single().DataSets.Single().Hero.Name);
            RoundAction[] actions = report.Records.OfType<RoundAction>().ToArray();
            // The spell, the round without an actor and the initiative line produce no records,
            // which leaves the disease attack and the roar.
            Assert.Equal(2, actions.Length);
            Assert.Equal(AttackType.Disease, ((Attack)actions[0]).AttackType);
            Assert.Equal("Krankheit", ((Attack)actions[0]).AttackType.ToLocalizedString());
            Assert.Equal(2, actions[1].ActionNumber);
            // Both actions belong to one Hero object, the unit returned for the same name.
            Assert.Same(actions[0].Actor, actions[1].Actor);
        }
    }
}
