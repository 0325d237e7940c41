/*
 * Extension helpers: a by-name lookup of Animator parameters, and English ordinal suffixes for
 * whole numbers, where the int overload widens to long.
 */
using UnityEngine;
public static class ExtensionMethods
{
    internal static bool HasParameter(this Animator animator, string parameterName)
    { 
        for (var i = 0; i < animator.parameters.Length; i++)
        {
            if (animator.parameters[i].name == parameterName)return true; 
        }
        return false;
       
    }

     public static string ToOrdinal(this long number)
       {
           if (number < 0) return number.ToString();
           // The teens always take "th": 112 gives rem 12 and returns "112th", while 21 falls
           // through to the switch and returns "21st".
           var rem = number % 100;
           if (rem >= 11 && rem <= 13) return number + "th";
 
           switch (number % 10)
           {
               case 1: return number + "st";
               case 2: return number + "nd";
               case 3: return number + "rd";
               default: return number + "th";
           }
       }
 
       public static string ToOrdinal(this int number)
       {
           return ToOrdinal((long)number);
       }

   
}
