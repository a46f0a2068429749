/*
 * Records a solve's time in ticks and its move count, formats them for display, and sorts scores
 * with empty ones last, faster times first, and fewer moves breaking ties.
 */
using System;
using System.Xml.Serialization;

namespace BridaLor.CuberPC
{
	[Serializable]
	public class HighScore: IComparable
	{
		public long Time;
		public int Moves;

		public HighScore()
		{ }

		public HighScore(long time, int moves)
		{
			Time = time;
			Moves = moves;
		}

		public bool IsEmpty
		{
			// A zero in either field marks an unused slot.
			get { return (Time == 0 || Moves == 0) ; }
		}

		public override string ToString()
		{
			if (IsEmpty)
				return "--:-- - 0000";
			else
			{
				TimeSpan td = new TimeSpan(Time);
				return string.Format("{0} - {1}", td, Moves);
			}
		}

		public int CompareTo(object obj)
		{
			int cmp = 0;
			if (obj is HighScore)
			{
				HighScore rec = (HighScore)obj;

				if (IsEmpty && rec.IsEmpty)
					return 0;
				if (IsEmpty)
					return +1;
				if (rec.IsEmpty)
					return -1;

				// time
				cmp = Time.CompareTo(rec.Time);

				// hit time: compare moves
				if (cmp == 0)
					cmp = Moves.CompareTo(rec.Moves);
			}

			return cmp;
		}
	}
}
