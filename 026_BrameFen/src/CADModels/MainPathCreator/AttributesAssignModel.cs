/*
 * Holds the attribute names chosen for a main path (name, DMP, SMP, depth, pipe in, pipe out,
 * diameter) and which two of DMP, SMP and depth are in use, and keeps these across instances.
 * Every property setter copies its value into a static dictionary keyed by the property name, and
 * Combo copies into a static field, so a new instance starts with the last values any instance
 * had. SetAttributes supplies the list of choices with a leading blank entry. Reset blanks every
 * attribute and sets the combination back to DmpSmp.
 */
using DTM.DTM.Views.ColorRangesModels;
using System.Collections.Generic;
using System.Linq;

namespace BrameFen.CADModels.MainPathCreator
{
    public enum AttributeCombination
    {
        DmpSmp = 0,
        DmpDepth = 1,
        SmpDepth = 2
    }
    public class AttributesAssignModel : Notify
	{
		private AttributeCombination _combo;

		public AttributeCombination Combo
		{
			get => _combo;
			// Choosing a combination blanks the one attribute it leaves out, e.g. DmpDepth clears
			// SMP. That blanking goes through the SMP setter, so the saved value becomes blank
			// too.
			set => OnPropertyChanged(() => { _combo = value; savedCombination = value;
				switch (value)
				{
					case AttributeCombination.DmpSmp:
						Depth = "";
						break;
					case AttributeCombination.DmpDepth:
						SMP = "";
						break;
					case AttributeCombination.SmpDepth:
						DMP = "";
						break;
				}
			});
		}

		private string _name;

		public string Name
		{
			get => _name;
			set => OnPropertyChanged(() => { _name = value; updatedValue(value); });
		}
		private string _dmp;

		public string DMP
		{
			get => _dmp;
			set => OnPropertyChanged(() => { _dmp = value; updatedValue(value); });
		}
		private string _smp;

		public string SMP
		{
			get => _smp;
			set => OnPropertyChanged(() => { _smp = value; updatedValue(value); });
		}
		private string _depth;

		public string Depth
		{
			get => _depth;
			set => OnPropertyChanged(() => { _depth = value; updatedValue(value); });
		}
		private string _pipeIn;

		public string PipeIn
		{
			get => _pipeIn;
			set => OnPropertyChanged(() => { _pipeIn = value; updatedValue(value); });
		}
		private string _pipeOut;

		public string PipeOut
		{
			get => _pipeOut;
			set => OnPropertyChanged(() => { _pipeOut = value; updatedValue(value); });
		}
		private string _diameter;

		public string Diameter
		{
			get => _diameter;
			set => OnPropertyChanged(() => { _diameter = value; updatedValue(value); });
		}

		private IEnumerable<string> _attributes;

		public IEnumerable<string> Attributes
		{
			get => _attributes;
			private set => OnPropertyChanged(() => _attributes = value);
		}

		/// <summary>
		/// Shared by all instances. Its keys must equal the property names, because updatedValue
		/// stores each value under the caller's member name.
		/// </summary>
		private static Dictionary<string, string> saved;
		private static AttributeCombination savedCombination;
		private const string emptyItem = "";
		static AttributesAssignModel()
		{
			saved = new Dictionary<string, string>();
			savedCombination = AttributeCombination.DmpSmp;
			var e = "";
			saved.Add(nameof(Name), e);
			saved.Add(nameof(SMP), e);
			saved.Add(nameof(DMP), e);
			saved.Add(nameof(Depth), e);
			saved.Add(nameof(PipeIn), e);
			saved.Add(nameof(PipeOut), e);
			saved.Add(nameof(Diameter), e);
		}

		public AttributesAssignModel()
		{
			_name = _smp = _dmp = _depth = _pipeIn = _pipeOut = _diameter = "";

			Name = saved[nameof(Name)];
			SMP = saved[nameof(SMP)];
			DMP = saved[nameof(DMP)];
			Depth = saved[nameof(Depth)];
			PipeIn = saved[nameof(PipeIn)];
			PipeOut = saved[nameof(PipeOut)];
			Diameter = saved[nameof(Diameter)];
			// Combo is restored last so that its blanking of the unused attribute wins over the
			// value just restored from saved.
			Combo = savedCombination;
		}

		public void SetAttributes(IEnumerable<string> attributes)
		{
			// The blank first item lets a selection be left empty. Concat throws if attributes is
			// null.
			Attributes = new string[] { emptyItem }.Concat(attributes).ToList();
		}

		public void Reset()
		{
			var a = "";
			Name = "";
			SMP = DMP = Depth = PipeIn = PipeOut = Diameter = a;
			Combo = AttributeCombination.DmpSmp;
		}

		private void updatedValue(string val,
			[System.Runtime.CompilerServices.CallerMemberName] string name = null)
		{
			saved[name] = val;
		}
	}
}
