using System.Collections.Generic;
using System.Linq;
using Profiler.Enums;

namespace Profiler.Condition
{
    /// <summary>
    /// The registry of the project's conditions, one per name and side.
    /// </summary>
    public class Conditions
    {
        private static Conditions instance;

        private readonly Dictionary<DisplaySide, SortedDictionary<string, ConditionSingle>> conditions;

        private Conditions()
        {
            conditions = new Dictionary<DisplaySide, SortedDictionary<string, ConditionSingle>>();
            conditions[DisplaySide.LEFT] = new SortedDictionary<string, ConditionSingle>();
            conditions[DisplaySide.RIGHT] = new SortedDictionary<string, ConditionSingle>();
        }

        public static Conditions Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Conditions();
                }
                return instance;
            }
        }

        public static void Dispose()
        {
            instance = null;
        }

        public void AddCondition(ConditionData data)
        {
            conditions[data.Side][data.Name] = new ConditionSingle(data.Name, data.Side, data.Properties, data.Operation, data.FirstPoint, data.SecondPoint);
        }

        public void EditCondition(ConditionData data)
        {
            GetCondition(data.Name, data.Side).EditCondition(data.Properties, data.Operation, data.FirstPoint, data.SecondPoint);
        }

        /// <summary>
        /// Detaches the condition from every point that uses it, then removes it.
        /// </summary>
        public void DeleteCondition(string name, DisplaySide side)
        {
            ConditionSingle condition = GetCondition(name, side);
            if (condition == null)
            {
                return;
            }
            condition.Delete();
            conditions[side].Remove(name);
        }

        public ConditionSingle GetCondition(string name, DisplaySide side)
        {
            ConditionSingle condition;
            if (name == null || !conditions.ContainsKey(side) || !conditions[side].TryGetValue(name, out condition))
            {
                return null;
            }
            return condition;
        }

        /// <summary> Left conditions first, then right, each by name. </summary>
        internal List<IConditionData> GetConditions()
        {
            return conditions[DisplaySide.LEFT].Values.Concat(conditions[DisplaySide.RIGHT].Values).Cast<IConditionData>().ToList();
        }

        public bool DoesConditionExist(string name, DisplaySide side)
        {
            return GetCondition(name, side) != null;
        }

        public bool ConditionValue(string name, DisplaySide side, Construction.Station station)
        {
            return GetCondition(name, side).GetValue(station);
        }

        public bool ValidInStation(string name, DisplaySide side, Construction.Station station)
        {
            ConditionSingle condition = GetCondition(name, side);
            return condition != null && condition.ValidInStation(station);
        }

        /// <summary>
        /// A point is deleted from a station: the conditions that compare with it are taken off the
        /// points of that station that use them.
        /// </summary>
        public void RemoveConditionWithPoint(string name, DisplaySide side, Construction.Station station)
        {
            foreach (DisplaySide s in new[] { DisplaySide.LEFT, DisplaySide.RIGHT })
            {
                foreach (ConditionSingle condition in conditions[s].Values.ToList())
                {
                    if ((condition.IsPointUsed(name, side) || side == DisplaySide.MIDDLE && condition.IsPointUsed(name, s)) && condition.UsedInStation(station))
                    {
                        condition.DeleteConditionInStation(station);
                    }
                }
            }
        }
    }
}
