/*
 * Static helpers for formatting a time and shuffling an int array.
 */
using UnityEngine;

public class Common : MonoBehaviour
{
    public static string FormatSeconds(float elapsed, bool withMilisec)
    {
        // Works in truncated hundredths: 75.678 seconds gives 7567, which formats as 01:15.67 with
        // the fraction or 01:15 without.
        int hundredths = (int) (elapsed * 100);
        int minutes	   = hundredths / 6000;
        int seconds    = hundredths % 6000 / 100;
        int milisec    = hundredths % 100;

        if(withMilisec)
            return string.Format("{0:00}:{1:00}.{2:00}", minutes, seconds, milisec);
        else
            return string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    public static int[] RandomizeIntArray(int[] arr)
    {
       // Fisher-Yates shuffle in place. Random.Range with ints excludes its upper bound, so r runs
       // over 0..i, and the same array is returned.
       for (int i = arr.Length - 1; i > 0; i--)        
        {
            int r = UnityEngine.Random.Range(0,i + 1);
            int tmp = arr[i];
            arr[i] = arr[r];
            arr[r] = tmp;
        }
        return arr;
    }
}
