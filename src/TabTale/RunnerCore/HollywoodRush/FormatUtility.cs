/*
 * Formats values for display: it inserts thousands separators, picks a singular or plural currency
 * name and capitalises a first letter. Both separator methods walk the characters from right to
 * left, add a comma before every third character counted from the end, then reverse the built
 * string.
 */
using UnityEngine;
using System;

namespace TabTale.RunnerCore.HollywoodRush
{
    public static class FormatUtility
    {
        public static string GetCommaFormatedPrice(int price)
        {
            string priceString = price.ToString();

            var reverseString = new System.Text.StringBuilder();

            int lastIndex = priceString.Length - 1;
            int charCounter = 0;
            for (int i = lastIndex; i >= 0; i--)
            {
                charCounter = lastIndex - i;
                // For 1234567, counters 3 and 6 add commas, giving "765,432,1" reversed and then
                // "1,234,567".
                if (charCounter > 0 && charCounter % 3 == 0)
                    reverseString.Append(",");

                reverseString.Append(priceString[i]);
            }

            char[] array = reverseString.ToString().ToCharArray();
            Array.Reverse(array);

            return new string(array);

        }
        /// <summary>
        /// Works on the string character by character, without parsing it; an empty string returns
        /// empty.
        /// </summary>
        public static string GetCommaFormatedPrice(string price)
        {
            var reverseString = new System.Text.StringBuilder();

            int lastIndex = price.Length - 1;
            int charCounter = 0;
            for (int i = lastIndex; i >= 0; i--)
            {
                charCounter = lastIndex - i;
                if (charCounter > 0 && charCounter % 3 == 0)
                    reverseString.Append(",");

                reverseString.Append(price[i]);
            }

            char[] array = reverseString.ToString().ToCharArray();
            Array.Reverse(array);

            return new string(array);
        }

        public static string GetCurrencyName(Currency.Type type, int amount)
        {
            // Only an amount of exactly 1 is singular, so 0 gives the plural. Types other than
            // HARD and SOFT give an empty string.
            if (type == Currency.Type.HARD)
            {
                if (amount == 1)
                {
                    return "Edgar";
                }
                else
                {
                    return "Edgars";
                }
            }
            else if (type == Currency.Type.SOFT)
            {
                if (amount == 1)
                {
                    return "Coin";
                }
                else
                {
                    return "Coins";
                }
            }

            return string.Empty;
        }


        public static string FirstLetterToUpper(string str)
        {
            // An empty string or a single character is upper-cased whole, so str[0] is never read
            // on an empty string.
            if (str.Length > 1)
            {
                return char.ToUpper(str[0]) + str.Substring(1);
            }
            else
            {
                return str.ToUpper();
            }
        }
    }
}
