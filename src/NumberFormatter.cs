/*
 * Turns integers into display strings in one of two styles: a compact form rounded to one decimal
 * with a K or M suffix, or full digits grouped by commas in threes. The nullable overloads format
 * a null as 0.
 */
using System;

public static class NumberFormatter
{

    public static string getHumanReadableInt(int num)
    {
        string format;
        if (num > 0)
        {
            if (num < 10000)
            {
                format = num.ToString();
            }
            else if (num >= 10000 && num < 1000000)
            {
                // For example, 12345 becomes 12.345, which Math.Round brings to 12.3 and then
                // "12.3 K". The decimal separator follows the current culture.
                var number = Math.Round(num / 1000d, 1);
                format = number.ToString() + " K";
            }
            else
            {
                var number = Math.Round(num / 1000000d, 1);
                format = number.ToString() + " M";
            }
        }
        else
        {
            // Zero and negatives come here: 0 and values down to -9999 print unchanged, and -25000
            // gives "-25 K".
            if (num > -10000)
            {
                format = num.ToString();
            }
            else if (num <= -10000 && num > -1000000)
            {
                var number = Math.Round(num / 1000d, 1);
                format = number.ToString() + " K";
            }
            else
            {
                var number = Math.Round(num / 1000000d, 1);
                format = number.ToString() + " M";
            }
        }
        return format;
    }

    public static string getHumanReadableInt(int? num)
    {
        if (num.HasValue)
        {
            return getHumanReadableInt(num.Value);
        }
        return getHumanReadableInt(0);
    }

    public static string BeautifullPrice(int price)
    {
        string formatted = string.Empty;
        // For example, 1234567 gives ",567", then ",234,567", and the leftover 1 gives
        // "1,234,567". Padding makes 1005 come out as "1,005", and negative prices skip the loop
        // and come back ungrouped.
        while (price >= 1000)
        {
            var currentPrice = price % 1000 + "";
            for (; currentPrice.Length < 3;)
            {
                currentPrice = "0" + currentPrice;
            }

            formatted = ',' + currentPrice + formatted;

            price = price / 1000;
        }
        formatted = price + formatted;
        return formatted;
    }

    public static string BeautifullPrice(int? price)
    {
        if (price.HasValue)
        {
            return BeautifullPrice(price.Value);
        }
        return BeautifullPrice(0);
    }


}
