/*
 * Builds shuffled stacks of blip values 1, 2 and 3 and can reshape a stack so its values sum to a
 * requested total. GenerateFixedBlipsAndGSStack draws a fixed-size stack from the full pool, then
 * calls Substitute, which swaps stack entries with entries left in the pool through
 * PerformSubstitution and FindElementToSubstitute until the sum from GetCapacity matches. All
 * randomness comes from Combat.Random. DebugMode only turns on tracing through Debugger.LW and
 * PrintStack.
 */
using System.Collections.Generic;

namespace GarroTix.NetworkedCombatSystem.Model
{
	public static class StackGenerator
	{
		/// <summary>
		/// When true, the fixed-total path logs each stack, difference and swap; results are
		/// unchanged.
		/// </summary>
		public static bool DebugMode { get; set; }

		/// <summary>
		/// Создает разыгрывающийся стэк из блипов.
		/// </summary>
		/// <param name="enabledBlip1">Если блип 1 типа разыгрывается, то - <c>True</c>. </param>
		/// <param name="enabledBlip2">Если блип 2 типа разыгрывается, то - <c>True</c>. </param>
		/// <param name="enabledBlip3">Если блип 3 типа разыгрывается, то - <c>True</c>. </param>
		/// <returns>Разыгрывающийся стэк из блипов.</returns>
		public static List<int> GenerateUsualStack(bool enabledBlip1, bool enabledBlip2, bool enabledBlip3)
		{
			// With every type enabled the pool holds 9 ones, 4 twos and 9 threes: 22 entries
			// summing to 44.
			List<int> resultList = new List<int>();

			if (!enabledBlip1 && !enabledBlip2 && !enabledBlip3)
				return resultList;

			if (enabledBlip1)
				for (int i = 0; i < 9; i++)
					resultList.Add(1);

			if (enabledBlip2)
				for (int i = 0; i < 4; i++)
					resultList.Add(2);

			if (enabledBlip3)
				for (int i = 0; i < 9; i++)
					resultList.Add(3);

			resultList.Shuffle(Combat.Random);

			return resultList;
		}

		/// <summary>
		/// Генерирует стэк кубиков блипов. Количество блипов в стэке = <paramref name="fixedBlipsCount"/>
		/// и количество блипов, оставшихся не в стэке, то есть для распределения по столу = <paramref name="remainedBlips"/>
		/// </summary>
		/// <param name="fixedBlipsCount">Количество блипов в стэке.</param>
		/// <param name="remainedBlips">Оставшиеся блипы на стол.</param>
		/// <returns>Сгенерированный стэк блипов в кубиках.</returns>
		public static List<int> GenerateFixedBlipsStack(int fixedBlipsCount, out List<int> remainedBlips)
		{
			List<int> resultList = new List<int>();
			// Whatever is not drawn from the full 22-entry pool stays in remainedBlips for the
			// caller.
			remainedBlips = GenerateUsualStack(true, true, true);

			// Draws without replacement, so a count above 22 stops when the pool empties; zero or
			// a negative count gives an empty stack.
			for (int i = 0; i < fixedBlipsCount && remainedBlips.Count > 0; i++)
			{
				int randomPosition = Combat.Random.Next(remainedBlips.Count);
				int blip = remainedBlips[randomPosition];
				remainedBlips.RemoveAt(randomPosition);
				resultList.Add(blip);
			}

			return resultList;
		}

		/// <summary>
		/// Не поддерживается: выводит ошибку и возвращает обычный стэк блипов.
		/// </summary>
		/// <param name="fixedGSCount">Сумма кубиков в стэке.</param>
		/// <returns>Обычный стэк блипов.</returns>
		public static List<int> GenerateFixedGSStack(int fixedGSCount)
		{
			Debugger.LogError("Specifying fixedGSCount alone without fixedBlipsCount is not supported !");
			return GenerateUsualStack(true, true, true);
		}

		public static int GetCapacity(List<int> stack)
		{
			int result = 0;

			foreach (var item in stack)
			{
				result += item;
			}

			return result;
		}

		/// <summary>
		/// Generates stack with fixed blips and gs count.
		/// </summary>
		/// <param name="fixedBlipsCount">Fixed blips count.</param>
		/// <param name="fixedGSCount">Fixed GS count.</param>
		/// <returns>Generated stack.</returns>
		public static List<int> GenerateFixedBlipsAndGSStack(int fixedBlipsCount, int fixedGSCount)
		{
			List<int> remainedBlips;
			List<int> currentStack = GenerateFixedBlipsStack(fixedBlipsCount, out remainedBlips);

			if (DebugMode)
			{
				Debugger.LW("Initial stack: ");
				PrintStack(currentStack);
			}

			// Up to five failed passes are allowed, and each pass's lists, even after a failure,
			// carry into the next, so later passes start from partly swapped lists.
			int currentAttempt = 0;
			int maxCount = 5;

			while (currentAttempt < maxCount)
			{
				int capacity = GetCapacity(currentStack);

				if (capacity == fixedGSCount)
				{
					return currentStack;
				}

				if (DebugMode)
				{
					Debugger.LW("Capacity: " + capacity + ". Required: " + fixedGSCount);
				}

				List<int> newStack, newRemained;
				// A positive difference means the stack is too heavy and a negative one too light;
				// stack [3, 1] with a required 6 passes 4 - 6 = -2.
				bool response = Substitute(capacity - fixedGSCount, currentStack, remainedBlips, out newStack, out newRemained);
				currentStack = newStack;
				remainedBlips = newRemained;

				if (!response)
				{
					currentAttempt++;
				}
				else
				{
					return currentStack;
				}
			}

			Debugger.LogError("Cannot generate stack with this parameters. Blips count: " + fixedBlipsCount + "; Total capacity: " + fixedGSCount);
			// After five failures the caller gets a full 22-entry usual stack, not one of the
			// requested size or sum.
			return GenerateUsualStack(true, true, true);
		}

		public static void PrintStack(List<int> stack)
		{
			Debugger.LW("Items count: " + stack.Count);

			int total = 0;
			foreach (var item in stack)
			{
				Debugger.LW("Item: " + item);
				total += item;
			}

			Debugger.LW("Capacity: " + total);
		}

		private static bool Substitute(int neededDifference, List<int> stack, List<int> outStack, out List<int> currentStack, out List<int> currentOutStack)
		{
			if (DebugMode)
			{
				Debugger.LW("Called substitute for difference: " + neededDifference);
				Debugger.LW("Game stack: ");
				PrintStack(stack);
				Debugger.LW("Out stack: ");
				PrintStack(outStack);
			}

			// Works on copies so the caller's lists stay unchanged; the copies are returned
			// whether or not the pass succeeds.
			currentStack = new List<int>(stack);
			currentOutStack = new List<int>(outStack);

			int difference = neededDifference;

			// Visits each position once and stops when the remaining difference hits zero. With
			// [3, 1] and -2, position 0 finds no match. Position 1 swaps its 1 for a pooled 3,
			// giving a delta of -2 and a remainder of 0.
			for (int i = 0; i < stack.Count; i++)
			{
				if (DebugMode)
				{
					Debugger.LW("Performing substitution(i): " + i + "; Element: " + currentStack[i]);
				}

				int substitutionDifference = PerformSubstitution(currentStack, currentOutStack, i, difference);

				if (DebugMode)
				{
					Debugger.LW("Substitution difference: " + substitutionDifference);
				}

				difference -= substitutionDifference;

				if (DebugMode)
				{
					Debugger.LW("New result difference: " + difference);
				}

				if (difference == 0)
				{
					if (DebugMode)
					{
						Debugger.LW("Returning success result");
					}

					return true;
				}
			}

			if (DebugMode)
			{
				Debugger.LW("Returning failure result");
			}

			return false;
		}

		private static int PerformSubstitution(List<int> currentStack, List<int> outStack, int i, int difference)
		{
			// -1 means no pool entry moves the sum toward the target without overshooting, so this
			// position contributes nothing.
			int fsTile = FindElementToSubstitute(currentStack[i], outStack, difference);
			if (fsTile == -1)
				return 0;

			int firstElement = currentStack[i];

			// The delta is old minus new value, the same sign convention as the difference, so
			// Substitute subtracts it to shrink the gap.
			int delta = firstElement - outStack[fsTile];
			currentStack[i] = outStack[fsTile];
			outStack[fsTile] = firstElement;

			return delta;
		}

		/// <summary>
		/// Picks the pool index whose swap lands closest to the target without overshooting or
		/// going the wrong way. Equal values are skipped, and ties keep the earliest index. For
		/// element 1 and target -2, a 2 leaves a gap of 1 and a 3 a gap of 0, so the first 3 wins.
		/// </summary>
		private static int FindElementToSubstitute(int element, List<int> outStack, int targetDifference)
		{
			int minDifference = int.MaxValue;
			int tile = -1;

			for (int i = 0; i < outStack.Count; i++)
			{
				if (outStack[i] == element)
					continue;

				int difference = element - outStack[i];

				if (System.Math.Sign(difference) != System.Math.Sign(targetDifference))
					continue;

				if (System.Math.Abs(difference) > System.Math.Abs(targetDifference))
					continue;

				int currentDifference = System.Math.Abs(targetDifference - difference);
				if (currentDifference < minDifference)
				{
					minDifference = currentDifference;
					tile = i;
				}
			}

			return tile;
		}
	}
}
