using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;

namespace ELNODOR.UI
{
	/// <summary>
	/// A coloured band of a NeedleGauge dial, from StartValue to EndValue.
	/// </summary>
	public class Zone
	{
		private double m_StartValue;
		private double m_EndValue;
		private Color m_Color = Color.Red;
		internal ZoneCollection Owner;

		public Zone()
		{
		}

		public Zone(double startValue, double endValue, Color color)
		{
			m_StartValue = startValue;
			m_EndValue = endValue;
			m_Color = color;
		}

		/// <summary>
		/// Value where the band starts
		/// </summary>
		public double StartValue
		{
			get {return m_StartValue;}
			set
			{
				// Raised only on a real change: the gauge clamps zones inside its ZoneChanged handler.
				if (m_StartValue != value)
				{
					m_StartValue = value;
					if (Owner != null)
						Owner.OnZoneChanged();
				}
			}
		}

		/// <summary>
		/// Value where the band ends
		/// </summary>
		public double EndValue
		{
			get {return m_EndValue;}
			set
			{
				if (m_EndValue != value)
				{
					m_EndValue = value;
					if (Owner != null)
						Owner.OnZoneChanged();
				}
			}
		}

		/// <summary>
		/// Colour of the band
		/// </summary>
		public Color Color
		{
			get {return m_Color;}
			set
			{
				if (m_Color != value)
				{
					m_Color = value;
					if (Owner != null)
						Owner.OnZoneChanged();
				}
			}
		}
	}

	/// <summary>
	/// The zones of a NeedleGauge; raises ZoneChanged when a zone is added, removed or changed.
	/// </summary>
	public class ZoneCollection : CollectionBase
	{
		public event EventHandler ZoneChanged;

		public Zone this[int index]
		{
			get {return (Zone)List[index];}
			set {List[index] = value;}
		}

		public int Add(Zone zone)
		{
			return List.Add(zone);
		}

		public void Remove(Zone zone)
		{
			List.Remove(zone);
		}

		internal void OnZoneChanged()
		{
			if (ZoneChanged != null)
				ZoneChanged(this, EventArgs.Empty);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((Zone)value).Owner = this;
			OnZoneChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((Zone)value).Owner = null;
			OnZoneChanged();
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			((Zone)oldValue).Owner = null;
			((Zone)newValue).Owner = this;
			OnZoneChanged();
		}

		protected override void OnClearComplete()
		{
			OnZoneChanged();
		}
	}
}
