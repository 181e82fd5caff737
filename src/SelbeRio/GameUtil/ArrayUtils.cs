/*
 * Shuffles arrays and lists in place with Unity's random generator and records each swap target in
 * the static lastOrder, so a second collection of equal length can go through the very same swaps.
 * randomize or randomizeList must run before either same-order method. Each new shuffle overwrites
 * lastOrder, which arrays and lists share. The other helpers join elements into comma-separated
 * text (the print ones also log it), compare arrays with or without regard to order, and collect
 * the elements of one array that also occur in another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRio.GameUtil
{

    public class ArrayUtils
    {

        /// <summary>
        /// Swap target per index from the latest randomize or randomizeList call, and null until
        /// one runs. The same-order calls replay it, so any shuffle run in between changes what
        /// they reproduce.
        /// </summary>
        public static int[] lastOrder = null;

        /*
		 * Randomizes the given array
		 */
        public static void randomize<T>(ref T[] arrToRandomize)
        {
            lastOrder = new int[arrToRandomize.Length];

            for (int i = 0; i < arrToRandomize.Length; i++)
            {
                T tmp = arrToRandomize[i];
                // The integer upper bound is exclusive, so rnd can be any index from i to the end,
                // including i itself.
                int rnd = UnityEngine.Random.Range(i, arrToRandomize.Length);

                // Recorded so the same swaps can be replayed. Example: length 3 with draws 2, 1, 2
                // stores [2,1,2].
                lastOrder[i] = rnd;
                arrToRandomize[i] = arrToRandomize[rnd];
                arrToRandomize[rnd] = tmp;
            }
        }

        /// <summary>
        /// Same in-place shuffle as randomize, recording into the same lastOrder, so a list can be
        /// paired with an array of equal length.
        /// </summary>
        public static void randomizeList<T>(ref List<T> listToRandomize)
        {
            lastOrder = new int[listToRandomize.Count];

            for (int i = 0; i < listToRandomize.Count; i++)
            {
                T tmp = listToRandomize[i];
                int rnd = UnityEngine.Random.Range(i, listToRandomize.Count);

                lastOrder[i] = rnd;
                listToRandomize[i] = listToRandomize[rnd];
                listToRandomize[rnd] = tmp;
            }
        }

        /*
		* Randomizes the given array in the order as the previously randomized array was
		*/
        public static void randomizeSameOrder<T>(ref T[] arrToRandomize)
        {
            if (lastOrder == null)
                throw new Exception("You need to use randomize first to use randomizeSameOrder!");

            if (lastOrder.Length != arrToRandomize.Length)
                throw new Exception("The given array needs to be same length as previously randomized array!");

            // Replays the swaps in the same ascending order: with lastOrder [2,1,2], [a,b,c]
            // becomes [c,b,a]. Items that sat at one index in both collections therefore stay
            // together.
            for (int i = 0; i < arrToRandomize.Length; i++)
            {
                T tmp = arrToRandomize[i];
                int rnd = lastOrder[i];

                lastOrder[i] = rnd;
                arrToRandomize[i] = arrToRandomize[rnd];
                arrToRandomize[rnd] = tmp;
            }
        }

        public static void randomizeListSameOrder<T>(ref List<T> listToRandomize)
        {
            if (lastOrder == null)
                throw new Exception("You need to use randomize first to use randomizeListSameOrder!");

            if (lastOrder.Length != listToRandomize.Count)
                throw new Exception("The given list needs to be same length as previously randomized list!");

            for (int i = 0; i < listToRandomize.Count; i++)
            {
                T tmp = listToRandomize[i];
                int rnd = lastOrder[i];

                lastOrder[i] = rnd;
                listToRandomize[i] = listToRandomize[rnd];
                listToRandomize[rnd] = tmp;
            }
        }

        public static string printArray<T>(T[] arrToPrint)
        {

            string foo = string.Empty;

            for (int i = 0; i < arrToPrint.Length; i++)
            {
                // Elements are joined by string concatenation, so a null element adds just the
                // comma. [1,2,3] gives "1,2,3", and an empty array gives an empty string.
                foo += arrToPrint[i] + ",";
            }

            if (foo.Length > 0)
                foo = foo.Substring(0, foo.Length - 1);

            Debug.Log(foo);

            return foo;
        }

        public static string printList<T>(List<T> arrToPrint)
        {

            string foo = string.Empty;

            for (int i = 0; i < arrToPrint.Count; i++)
            {
                foo += arrToPrint[i] + ",";
            }

            if (foo.Length > 0)
                foo = foo.Substring(0, foo.Length - 1);

            Debug.Log(foo);

            return foo;
        }

        /*
		 * Checks if the given arrays contain the same elements, regardless of order
		 */
        public static bool compareArrays<T>(T[] array1, T[] array2)
        {
            if (array1.Length != array2.Length)
            {
                return false;
            }

            // This is a presence check only: Array.IndexOf looks for each array1 element anywhere
            // in array2 with default equality, so neither order nor repeat counts are compared.
            for (int i = 0; i < array1.Length; i++)
            {
                if (Array.IndexOf(array2, array1[i]) == -1)
                    return false;
            }

            return true;
        }

        /*
		 * Assumes that the order is important so its just one loop...
		 */
        public static bool compareOrderedArrays<T>(T[] array1, T[] array2)
        {
            if (array1.Length != array2.Length)
                return false;

            for (int i = 0; i < array1.Length; i++)
            {
                // Default equality calls Equals, so reference types without an override compare by
                // identity, and two nulls match.
                if (!EqualityComparer<T>.Default.Equals(array1[i], array2[i]))
                    return false;
            }

            return true;
        }

        /*
		 * Returns all common elements from both arrays
		 */
        public static List<T> getCommonElements<T>(T[] array1, T[] array2)
        {

            List<T> list = new List<T>();

            for (int i = 0; i < array1.Length; i++)
            {
                // Keeps array1's order and repeats: [1,1,2] against [1,3] returns [1,1].
                if (Array.IndexOf(array2, array1[i]) != -1)
                {
                    list.Add(array1[i]);
                }
            }

            return list;
        }

        public static string ArrayToString<T>(T[] array)
        {
            return ArrayToString<T>(array, ",");
        }

        public static string ArrayToString<T>(T[] array, string separator)
        {

            string [] stringArray = new string[array.Length];

            for (int i = 0; i < array.Length; i++)
            {
                // ToString is an instance call, so a null element throws here, unlike in
                // printArray.
                stringArray[i] = array[i].ToString();
            }

            return string.Join(separator, stringArray);
        }
    }
}
