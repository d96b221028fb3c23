/*
 * A serializable day, month and year with a day count and short text forms. A Year of 0, like a
 * null date, marks a date as unset.
 */
using System;
[Serializable]
public class GameDate
{
    public int Day;
    public int Month;
    public int Year;

    public GameDate(DateTime _date)
    {
        Day = _date.Day;
        Month = _date.Month;
        Year = _date.Year;
    }

    /// <summary>
    /// Gives dateTo minus dateFrom in whole days, negative when dateTo is earlier. A date one day
    /// before gives -1, the same value as the unset result, and a month or day out of range makes
    /// the DateTime constructor throw.
    /// </summary>
    public static int DaysBetween(GameDate dayMonthTo, GameDate dayMonthFrom)
    {
        if (dayMonthTo == null || dayMonthTo.Year == 0)
            return -1;
        if (dayMonthFrom == null || dayMonthFrom.Year == 0)
            return -1;

        var dateTo = new DateTime(dayMonthTo.Year, dayMonthTo.Month, dayMonthTo.Day);
        var dateFrom = new DateTime(dayMonthFrom.Year, dayMonthFrom.Month, dayMonthFrom.Day);
        return (dateTo - dateFrom).Days;
    }

    public string AsText
    {
        get
        {
            // For example, Month 3 and Day 7 give "Mar-7-" followed by the year.
            return string.Format("{0}-{1}-{2}", MonthText(Month), Day, Year);
        }
    }

    public string AsTextNoYear
    {
        get
        {
            // There is no separator, so Month 3 and Day 7 give "Mar7".
            return string.Format("{0}{1}", MonthText(Month), Day);
        }
    }

    /// <summary>
    /// Months 1 to 12 map to the three-letter labels below; any other value gives an empty string.
    /// </summary>
    public string MonthText(int month)
    {
        switch (month)
        {
            case 1:
                return "Jan";
            case 2:
                return "Feb";
            case 3:
                return "Mar";
            case 4:
                return "Apr";
            case 5:
                return "May";
            case 6:
                return "Jun";
            case 7:
                return "Jul";
            case 8:
                return "Ago";
            case 9:
                return "Sep";
            case 10:
                return "Out";
            case 11:
                return "Nov";
            case 12:
                return "Dec";
        }

        return "";
    }
}
