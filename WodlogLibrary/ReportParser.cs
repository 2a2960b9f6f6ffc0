/*
 * Reads one pasted report text into records on a Report, walking its lines once in order and
 * trying patterns on each. Level and round headings set the current position. Status tables after
 * Angreifer: or Verteidiger: add hero data and mark dead targets. An Initiative line opens action
 * rows, and each attack row opens an Attack; the target and damage lines that follow attach to it
 * until a heading or another action closes it. Units come from the report's HeroFactory, so one
 * name gives one Hero across texts. Lines that cannot be read are collected and returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace WodlogLibrary
{
    /// <summary>
    /// Reads the records of one pasted report text (one level) into a report.
    /// Lines it does not recognise are passed over.
    /// </summary>
    internal class ReportParser
    {
        #region Fields
        private static readonly Regex LevelPattern = new Regex(@"^Level (\d+)$");
        private static readonly Regex RoundPattern = new Regex(@"^Runde (\d+)$");
        private static readonly Regex InitiativePattern = new Regex(@"^Initiative (\d+)$");
        /// <summary>
        /// Groups: the action number, the text up to the next tab, and the optional rest after that
        /// tab, which is read as the first target; 'Aktion 2 von 3\tX greift im Nahkampf an
        /// (Hieb/14)\tY (Parade/9): Fehlschlag' gives 2, the attack text and the target text.
        /// </summary>
        private static readonly Regex ActionPattern = new Regex(@"^Aktion (\d+) von \d+\t([^\t]*)(?:\t(.*))?$");
        /// <summary>
        /// The lazy first group ends the actor name at the earliest phrase found, and the third
        /// group keeps the rest, which starts with the skill and throw.
        /// </summary>
        private static readonly Regex AttackPattern = new Regex("^(.+?) (" +
            String.Join("|", AttackTypeExtensions.Names.Values.Select(x => Regex.Escape(x[0]))) + ")(.*)$");
        private static readonly Regex SkillThrowPattern = new Regex(@"^ \(([^/]+)/(\d+)");
        /// <summary>
        /// Groups: unit, optional defence skill, defence throw and result word; 'Y (9): Erfolg' has
        /// no skill, and any further slash parts after the throw are skipped.
        /// </summary>
        private static readonly Regex TargetPattern = new Regex(@"^(.+) \((?:([^/()]+)/)?(\d+)(?:/[^)]*)?\): (Fehlschlag|Erfolg|guter Erfolg|kritischer Erfolg)$");
        /// <summary>
        /// For '12 [+3] Feuerschaden' this gives 12, then 3 as the absorbed amount, then the type
        /// text.
        /// </summary>
        private static readonly Regex DamagePattern = new Regex(@"^(\d+) (?:\[\+(\d+)\] )?(.+)$");

        private readonly Report _report;
        private readonly List<ParseError> _errors = new List<ParseError>();
        /// <summary>
        /// Names from this round's status tables, used to find the actor of actions that are not
        /// attacks.
        /// </summary>
        private readonly List<string> _roundUnits = new List<string>();
        /// <summary>
        /// Each unit's latest Target since its last status row; a row with 0 hit points marks that
        /// target Dead.
        /// </summary>
        private readonly Dictionary<Hero, Target> _lastTargets = new Dictionary<Hero, Target>();
        /// <summary>
        /// Report.Parse creates a new parser for each text, so the level restarts at 1 and no state
        /// carries over from earlier texts.
        /// </summary>
        private int _level = 1;
        private int _round;
        private bool _hasRound;
        /// <summary>
        /// When set, status rows are tried before any other pattern. The first line that is not a
        /// row clears it.
        /// </summary>
        private bool _inTable;
        /// <summary>
        /// Set at the attackers' heading and null at the defenders' heading; this decides whether a
        /// row's unit counts as a hero.
        /// </summary>
        private AttackerData _attackerData;
        /// <summary>
        /// Null until an Initiative line appears in the current round; action rows before it are
        /// skipped.
        /// </summary>
        private int? _initiative;
        /// <summary>
        /// The open attack and its latest target, which later target and damage lines attach to.
        /// </summary>
        private Attack _attack;
        private Target _target;
        #endregion Fields

        #region Construction
        public ReportParser(Report report)
        {
            _report = report;
        }
        #endregion Construction

        #region Methods
        public ParseError[] Parse(string text)
        {
            // Splitting on '\n' and trimming '\r' handles both line ending styles; line numbers
            // are 1-based.
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                ParseLine(i + 1, lines[i].TrimEnd('\r'));
            }
            if (!_hasRound)
            {
                _errors.Add(new ParseError(0, String.Empty, "Der Text enthält keine Runde."));
            }
            return _errors.ToArray();
        }

        private void ParseLine(int lineNumber, string rawLine)
        {
            // Rows are read from the raw line, because Trim would drop the header's empty first
            // field and any trailing empty fields, which shifts or cuts the columns.
            if (_inTable && ParseStatusRow(rawLine))
            {
                return;
            }
            _inTable = false;

            string line = rawLine.Trim();
            Match match;
            if ((match = LevelPattern.Match(line)).Success)
            {
                _level = int.Parse(match.Groups[1].Value);
            }
            else if ((match = RoundPattern.Match(line)).Success)
            {
                _round = int.Parse(match.Groups[1].Value);
                _hasRound = true;
                // A new round clears the initiative, the table names and the open attack, so
                // nothing from the previous round attaches to this one.
                _initiative = null;
                _roundUnits.Clear();
                EndAction();
            }
            else if (line == "Angreifer:" || line == "Verteidiger:")
            {
                _inTable = true;
                // Reset first so that a defenders' table leaves it null.
                _attackerData = null;
                if (line == "Angreifer:")
                {
                    _attackerData = new AttackerData(new Source(_level, _round));
                    _report.Records.Add(_attackerData);
                }
                EndAction();
            }
            else if ((match = InitiativePattern.Match(line)).Success)
            {
                _initiative = int.Parse(match.Groups[1].Value);
                EndAction();
            }
            else if ((match = ActionPattern.Match(line)).Success)
            {
                // Every action row closes the previous attack, even a row that is then skipped.
                EndAction();
                // Pre-round rows have no initiative and are no records
                if (_initiative.HasValue)
                {
                    ParseAction(lineNumber, line, match);
                }
            }
            else if (_attack != null && ParseTarget(line))
            {
                // A further target of the attack
            }
            else if (_target != null && (match = DamagePattern.Match(line)).Success)
            {
                // Damage counts only after a target. Because ParseTarget is tried first, a line
                // matching both patterns is taken as a target.
                ParseDamage(lineNumber, line, match);
            }
        }

        /// <summary>
        /// Reads a row of a status table: the unit, and for heroes their
        /// hit and mana points. A unit at 0 hit points is dead by its last
        /// target entry before this table.
        /// </summary>
        /// <returns>False when the line is no row of a table.</returns>
        private bool ParseStatusRow(string line)
        {
            // A row needs at least seven tab-separated fields: position number, name, then hit
            // points at index 4 and mana points at 5.
            string[] fields = line.Split('\t');
            int number;
            if (fields.Length < 7)
            {
                return false;
            }
            if (fields[0].Length == 0)
            {
                // Header row
                return true;
            }
            // A first field that is not a number ends the table, and the line is then read
            // normally.
            if (!int.TryParse(fields[0], out number))
            {
                return false;
            }

            string name = fields[1].Trim();
            // Attackers' table units also join the factory's hero list; defenders stay plain
            // units.
            Hero unit = _attackerData != null ? _report.HeroFactory.GetHero(name) : _report.HeroFactory.GetUnit(name);
            _roundUnits.Add(name);

            int hitpoints;
            Target target;
            // A row with unreadable hit points adds no data set and marks no death, but still
            // clears the unit's last target below.
            if (int.TryParse(fields[4], out hitpoints))
            {
                if (hitpoints == 0 && _lastTargets.TryGetValue(unit, out target))
                {
                    target.Dead = true;
                }
                if (_attackerData != null)
                {
                    int manapoints;
                    // Unreadable mana points are stored as 0, because TryParse sets the out value
                    // to 0 when it fails.
                    int.TryParse(fields[5], out manapoints);
                    _attackerData.DataSets.Add(new AttackerDataSet(unit, hitpoints, manapoints));
                }
            }
            // After this, only targets hit after this table can be marked dead at the next table.
            _lastTargets.Remove(unit);
            return true;
        }

        /// <summary>
        /// Reads an action row: an attack with its first target, or another
        /// action of a unit of the round's status tables.
        /// </summary>
        private void ParseAction(int lineNumber, string line, Match action)
        {
            int actionNumber = int.Parse(action.Groups[1].Value);
            string text = action.Groups[2].Value.Trim();
            Match attack = AttackPattern.Match(text);
            if (attack.Success)
            {
                // If the '(skill/throw' part is missing, the row adds no record, and the attack
                // stays closed.
                Match skillThrow = SkillThrowPattern.Match(attack.Groups[3].Value);
                if (!skillThrow.Success)
                {
                    _errors.Add(new ParseError(lineNumber, line, "Fertigkeit und Wurf des Angriffs sind nicht lesbar."));
                    return;
                }
                // Group 2 is one of the escaped phrases matched literally, so the same phrase
                // always exists in Names.
                AttackType attackType = AttackTypeExtensions.Names.First(x => x.Value[0] == attack.Groups[2].Value).Key;
                _attack = new Attack(_report.HeroFactory.GetUnit(attack.Groups[1].Value),
                                     _initiative.Value,
                                     actionNumber,
                                     attackType,
                                     new Skill(skillThrow.Groups[1].Value),
                                     int.Parse(skillThrow.Groups[2].Value));
                _report.Records.Add(_attack);
                if (action.Groups[3].Success)
                {
                    ParseTarget(action.Groups[3].Value.Trim());
                }
            }
            else
            {
                // Picks the longest listed name that the text starts with followed by a space;
                // with 'Wolf' and 'Wolf 2' listed, 'Wolf 2 heilt' gives 'Wolf 2'.
                string actor = _roundUnits.Where(x => text.StartsWith(x + " "))
                                          .OrderByDescending(x => x.Length)
                                          .FirstOrDefault();
                // An action whose actor is in none of this round's tables adds nothing.
                if (actor != null)
                {
                    _report.Records.Add(new RoundAction(_report.HeroFactory.GetUnit(actor), _initiative.Value, actionNumber));
                }
            }
        }

        /// <summary>
        /// Reads a target of the current attack.
        /// </summary>
        /// <returns>False when the text is no target.</returns>
        private bool ParseTarget(string text)
        {
            Match match = TargetPattern.Match(text);
            if (!match.Success)
            {
                return false;
            }
            Hero unit = _report.HeroFactory.GetUnit(match.Groups[1].Value);
            Skill skill = match.Groups[2].Success ? new Skill(match.Groups[2].Value) : null;
            _target = new Target(unit, skill, int.Parse(match.Groups[3].Value), GetSuccess(match.Groups[4].Value, skill));
            _attack.Targets.Add(_target);
            // Replaces any earlier entry for the unit, so only its latest target can be marked
            // dead.
            _lastTargets[unit] = _target;
            return true;
        }

        private void ParseDamage(int lineNumber, string line, Match match)
        {
            // Spaces are removed before the case-sensitive name lookup, so 'Heiliger Schaden' maps
            // to HeiligerSchaden; an unknown type adds no damage.
            string typeName = match.Groups[3].Value.Replace(" ", String.Empty);
            if (!Enum.IsDefined(typeof(DamageType), typeName))
            {
                _errors.Add(new ParseError(lineNumber, line, "Unbekannte Schadensart."));
                return;
            }
            _target.Damages.Add(new DamageEntry(int.Parse(match.Groups[1].Value),
                                                (DamageType)Enum.Parse(typeof(DamageType), typeName),
                                                match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : (int?)null));
        }

        private void EndAction()
        {
            _attack = null;
            _target = null;
        }

        /// <summary>
        /// Any success hits; a failure is a dodge, block or parry by the
        /// defence skill, else a miss.
        /// </summary>
        private static SuccessType GetSuccess(string result, Skill defence)
        {
            if (result != "Fehlschlag")
            {
                return SuccessType.Hit;
            }
            string name = defence != null ? defence.SkillName : String.Empty;
            // The order settles overlaps: a name containing both 'ausweichen' and 'Schild' is a
            // dodge. These two checks are case-sensitive; the parade and parier checks below are
            // not.
            if (name.Contains("ausweichen"))
            {
                return SuccessType.Dodge;
            }
            if (name.Contains("Schild"))
            {
                return SuccessType.Block;
            }
            if (name.IndexOf("parade", StringComparison.OrdinalIgnoreCase) >= 0 ||
                name.IndexOf("parier", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return SuccessType.Parry;
            }
            // A failed target with no defence skill is checked against the empty name and so ends
            // here as a miss.
            return SuccessType.Miss;
        }
        #endregion Methods
    }
}
