using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
	/// <summary>
	/// Collects typed values one call after another and gives them as one result buffer (an
	/// Xrecord's data).
	/// </summary>
	internal class ResultBufferBuilder
	{
		private readonly List<TypedValue> values = new List<TypedValue>();

		public ResultBufferBuilder Add( IEnumerable<TypedValue> typedValues )
		{
			values.AddRange( typedValues );
			return this;
		}

		public ResultBuffer GetResultBuffer()
		{
			return new ResultBuffer( values.ToArray() );
		}
	}
}
