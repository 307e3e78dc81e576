using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Calculates rank values for Assignments.
	/// The Assignment.Rank database field values do not form
	/// a continuous sequence from 1 to N; Reasons:
	///		1. Unranked assignments carry the UnrankedRank value.
	///		2. Rank value for existing Assignment can be changed by 
	///		   - user (ranking),
	///		   - assignment clearing (rank + SomeGap).
	///		3. Rank value for new Assignment is not set.
	///
	///	Therefore we pretend we have a rank for every Unranked Assignment, and then we:
	///		1. Walk the Assignments in order and find neighbouring pairs that are misordered.
	///		2. Calculate new ranks for such Assignments so that the sequence becomes ordered.
	///		3. Return the new Ranks of every Assignment whose rank changed.
	/// </summary>
	public static class AssignmentRankCalculator
	{
		/// <summary>
		/// Best possible gap between database Ranks.
		/// </summary>
		public const int Gap = 100000; // should not be less than 2, otherwise infinite loop is possible.
		
		/// <summary>
		/// Assignment Rank is integer between these limits (inclusive).
		/// </summary>
		public const int MinDatabaseRank = 1;
		/// <summary>
		/// One below UnrankedRank, so real ranks never collide with the unranked marker.
		/// </summary>
		public const int MaxDatabaseRank = 999999998;
		
		/// <summary>
		/// Rank value that marks an unranked Assignment.
		/// </summary>
		private const int UnrankedRank = 999999999;

		[NotNull]
		public static Dictionary<int, int> AdjustDatabaseRanks(
			[NotNull] IEnumerable<KeyValuePair<int, int>> assignmentKeysAndDatabaseRanks)
		{
			var result = new Dictionary<int, int>();
			// Empty input yields an empty map, meaning no rank changes.
			if (!assignmentKeysAndDatabaseRanks.Any())
			{
				// no Assignments
				return result;
			}

			var ranks = assignmentKeysAndDatabaseRanks.Where(input => input.Value != UnrankedRank).Select(input => input.Value);
			// With no ranked assignments, unranked ones start at 2 * Gap = 200000.
			int maxDatabaseRank = ranks.Any() ? ranks.Max() : Gap;

			// now each Assignment has rank
			LinkedList<KeyAndRank> sequence = new LinkedList<KeyAndRank>(
				assignmentKeysAndDatabaseRanks.Select(
					keyAndRank => new KeyAndRank
					{
						Key = keyAndRank.Key,
						Rank = keyAndRank.Value != UnrankedRank ? keyAndRank.Value : checked(maxDatabaseRank + Gap)
					}));

			LinkedListNode<KeyAndRank> current = sequence.First;
			while (current != null)
			{
				if (SequenceErrorExists(current, current.Next))
				{
					// pairs are not ordered, so need to adjust 
					var fixedIt = ResolveSequenceError(current.Previous, current, current.Next);
					if (fixedIt == false)
					{
						// someItems were shifted, start again 
						current = sequence.First;
						continue;
					}
				}
				current = current.Next;
			}

			// construct the result
			var sequenceIndex = from input in assignmentKeysAndDatabaseRanks join keyAndRank in sequence on input.Key equals keyAndRank.Key select new {input, keyAndRank};
			// Only assignments whose rank differs from the stored value are returned, keyed by
			// assignment key.
			var newRanks = from a in sequenceIndex where a.input.Value != a.keyAndRank.Rank select new KeyValuePair<int, int>(a.input.Key, a.keyAndRank.Rank);
			foreach (var newRank in newRanks)
			{
				result.Add(newRank.Key, newRank.Value);
			}

			return result;
		}

		/// <summary>
		/// Returns true if the given pair of nodes is misordered.
		/// </summary>
		private static bool SequenceErrorExists(
			[NotNull] LinkedListNode<KeyAndRank> currentNode,
			[CanBeNull] LinkedListNode<KeyAndRank> nextNode)
		{
			if (nextNode == null)
			{
				return false;
			}
			
			var current = currentNode.Value;
			var next = nextNode.Value;

			// compare ranks
			if (current.Rank < next.Rank)
			{
				return false;
			}

			// now we know the current.Rank >= next.Rank
			
			if (current.Rank == next.Rank && current.Key < next.Key)
			{
				// we need this comparison to always sort pairs in the same order.
				return false;
			}
			return true;
		}

		/// <summary>
		/// Adjusts either current or next node rank
		/// to make them ordered.
		/// </summary>
		/// <returns>false if the next node was shifted and the sequence must be checked again from the start; otherwise true.</returns>
		private static bool ResolveSequenceError(
			[CanBeNull] LinkedListNode<KeyAndRank> previousNode,
			[NotNull] LinkedListNode<KeyAndRank> currentNode,
			[NotNull] LinkedListNode<KeyAndRank> nextNode)
		{
			var previous = previousNode == null ? null : previousNode.Value;
			var current = currentNode.Value;
			var next = nextNode.Value;

			if (previous == null && next == null)
			{
				// this is the only and the last one
				current.Rank = Convert.ToInt32(Math.Round(0.5 * UnrankedRank - 1, MidpointRounding.AwayFromZero));
			}
			else if (previous != null && next != null)
			{
				// place the current rank in the middle between the previous and the next one.
				int middle = Convert.ToInt32(Math.Round(0.5 * checked(next.Rank - previous.Rank), MidpointRounding.AwayFromZero));
				
				// A middle of 1 or less leaves no free integer strictly between previous and next,
				// so the next node is moved above current instead.
				if (middle <= 1)
				{
					// not possible to define a valid middle rank for the current value, shifting the next item.
					next.Rank = checked(current.Rank+Gap);
					return false; // error fixed, restart from the first node
				}
				
				current.Rank = checked (previous.Rank + middle);
			}
			else
			{
				// When there is no next node nothing changes here and true is returned.
				if (previous == null)
				{
					// With no previous node the lower bound is rank 1; next 5 gives middle 2, so
					// current becomes 2.
					int middle = Convert.ToInt32(Math.Round(0.5 * checked(next.Rank - 1), MidpointRounding.AwayFromZero));
					
					if (middle <= 1)
					{
						// not possible to define a valid middle rank for the current value, shifting the next item.
						next.Rank = checked(current.Rank + Gap);
						return false; // error fixed, restart from the first node
					}
				
					current.Rank = middle;
				}
			}
				
			return true; // error fixed, but no item were shifted. 
		}

		[DebuggerDisplay("Key: {Key}, Rank: {Rank}")]
		private sealed class KeyAndRank
		{
			public int Key { get; set; }

			public int Rank { get; set; }
		}
	}
}
