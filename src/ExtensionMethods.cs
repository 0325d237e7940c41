/*
 * Extension helpers: a by-name lookup of Animator parameters, and English ordinal suffixes for
 * whole numbers, where the int overload widens to long, and a by-name lookup of a descendant transform.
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

    // The first descendant with the given name, searched depth first; null when there is none.
    public static Transform GetChildTransform(this Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            Transform found = child.name == name ? child : child.GetChildTransform(name);
            if (found != null) return found;
        }
        return null;
    }

   
}
