/*
 * Defines the rows of the station/value list: a base list item that stores a chain index, a
 * station and a numeric value and writes them into its first two columns, plus subclasses for
 * cross slopes and widths. Each subclass's Set fills the protected fields and, when asked, calls
 * SetText, which reads the virtual ValueString, so a subclass only decides how its value is
 * formatted. The width row also carries a connection type and an error flag that no column shows.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace WELBEBEX {
//----------------------------------------------------------------------------------------------------
// CRoadVertexItem ---------------------------------------------------------------------------------
//----------------------------------------------------------------------------------------------------
[ComVisible( false )]
	public class CRoadVertexItem : ListViewItem {
		//----------------------------------------------------------------------------------------------------
		// Daten
		//----------------------------------------------------------------------------------------------------
		protected short m_iIndex;
		/// <summary>
		/// Only the subclasses' Set methods write these fields; the base constructor leaves them at
		/// zero.
		/// </summary>
		protected double m_dStation;
		protected double m_dValue;
		//----------------------------------------------------------------------------------------------------
		public CRoadVertexItem() {
		}
		//----------------------------------------------------------------------------------------------------
		protected void SetText() {
			// The value column is added on the first call and updated in place on later calls.
			Text = StationString;
			// A new ListViewItem already has one sub-item holding its own text, so a count above 1
			// means an earlier call created the value column.
			if( SubItems.Count > 1 ) {
				SubItems[1].Text = ValueString;
			} else {
				SubItems.Add( ValueString );
			}
		}
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		public short ChainIndex {
			get { return m_iIndex; }
		}
		public double Station {
			get { return m_dStation; }
		}
		public string StationString {
			// Display strings are rebuilt from the stored numbers, so a changed mask affects a row
			// only once SetText runs again.
			get { return m_dStation.ToString( ComManager.StationMask ); }
		}
		public double Value {
			get { return m_dValue; }
		}
		virtual public string ValueString {
			// The base uses the default numeric ToString; the subclasses override this to apply
			// their masks.
			get { return m_dValue.ToString(); }
		}
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
	}
//----------------------------------------------------------------------------------------------------
// CRoadCrossSlopeItem -----------------------------------------------------------------------------
//----------------------------------------------------------------------------------------------------
[ComVisible( false )]
	public class CRoadCrossSlopeItem : CRoadVertexItem {
		public void Set( short iIndex , double dStation , double dValue , bool bUpdateListView ) {
			m_iIndex = iIndex;
			m_dStation = dStation;
			m_dValue = dValue;
			// With bUpdateListView false the fields change but the row keeps its previous text
			// until a later Set passes true.
			if( bUpdateListView ) {
				 SetText();
			}
		}
		public override string ValueString {
			// The stored value is a ratio shown as a percentage: 0.025 is multiplied to 2.5 before
			// the slope mask is applied.
			get { return ( m_dValue * 100 ).ToString( ComManager.SlopeMask ) ; }
		}
	}
//----------------------------------------------------------------------------------------------------
// CRoadWidthItem ----------------------------------------------------------------------------------
//----------------------------------------------------------------------------------------------------
[ComVisible( false )]
	public class CRoadWidthItem : CRoadVertexItem {
		//----------------------------------------------------------------------------------------------------
		private ERoadWidthConnType m_eType;
		/// <summary>
		/// Kept with the row for callers to read through Error; no column shows it.
		/// </summary>
		private bool m_bError;
		//----------------------------------------------------------------------------------------------------
		public void Set( short iIndex , double dStation , double dWidth , ERoadWidthConnType eType , bool bError , bool bUpdateListView ) {
			m_iIndex = iIndex;
			m_dStation = dStation;
			m_dValue = dWidth;
			m_eType = eType;
			m_bError = bError;
			// Same deferred update as CRoadCrossSlopeItem.Set; the connection type and error flag
			// are stored either way and never appear in the row text.
			if( bUpdateListView ) {
				 SetText();
			}
		}
		//----------------------------------------------------------------------------------------------------
		public override string ValueString {
			get { return m_dValue.ToString( ComManager.WidthMask ); }
		}
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		public ERoadWidthConnType ConnType {
			get { return m_eType; }
			// ConnType can be changed on its own after Set, unlike Error, which only Set writes.
			set { m_eType = value; }
		}
		public bool Error {
			get { return m_bError; }
		}
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
		//----------------------------------------------------------------------------------------------------
	}
}
