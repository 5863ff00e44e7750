/*
 * Maintains a rotation backup schedule with one status byte per calendar day from 1999 through
 * 2018, spread over the elements of a cDTB_PRPSCHEDULE array. Element 0 also holds the schedule
 * type, working-day mask, end-of-week day and four tape sets. LclGetScheduleOffset maps a date to
 * an element and a byte index, and the get and set functions read or write those bytes. Bit 128
 * marks a day set through DtbSetDayStatus. Setters that change the schedule type, the mask, the
 * end-of-week day or whether a tape set is empty call LclComputeRotationSchedule, which rewrites
 * every day from today onward.
 */
namespace Backup.PropertyPages
{
    public class ScheduleUtil
    {
        /// <summary>
        /// Builds a bit mask describing a date. It sets 16 for January 1 and 32 for December 31, 4
        /// for the first of a month and 8 for the last day of a month. It also sets 1 when the
        /// weekday is the one after endDayOfWeek, and 2 when it is endDayOfWeek itself. For
        /// example, December 31 gives 32 and 8 together, plus any weekday bit. The statuses of the
        /// Svc calls are not checked.
        /// </summary>
        private static uint LclGetDayType(uint y, uint m, uint d, uint endDayOfWeek, ref uint type)
        {
            uint status;
            uint maxDays = 0;
            uint dayOfWeek = 0;
            uint mask = 0;
            uint fridayDayOfWeek;

            /* get day of week */
            status = Svc.SvcGetDayOfWeek(y, m, d, ref dayOfWeek); /* Sunday = 0, Monday = 1 */

            /* get end of work day of week */
            fridayDayOfWeek = (endDayOfWeek + 1) % 7;


            /* is new years */
            if (m == 1 && d == 1)
                mask |= 16; /* new years */
            else if (m == 12 && d == 31)
                mask |= 32; /* new years eve */

            /* last calendar day in month */
            if (d == 1)
                mask |= 4;
            else if (d >= 28)
            {
                status = Svc.SvcGetNumberOfDaysInMonth(y, m, ref maxDays);
                if (d == maxDays)
                    mask |= 8;
            }

            /* first/last day of work week */
            fridayDayOfWeek = (endDayOfWeek + 1) % 7;
            if (dayOfWeek == fridayDayOfWeek)
                mask |= 1; /* first day of work week */
            else if (dayOfWeek == endDayOfWeek)
                mask |= 2; /* last day of work week */

            type = mask;
            return Dtb.cERROR_SUCCESS;
        }



        /// <summary>
        /// Advances a date by one day in place. From day 28 on it consults the month length, and
        /// December 31 rolls to January 1 of the next year. At the end of 2018 it returns 24 and
        /// leaves the arguments unchanged, which is how the day loop in LclComputeRotationSchedule
        /// ends.
        /// </summary>
        private static uint LclIncrementDate(ref uint year, ref uint month, ref uint day)
        {
            uint y;
            uint m;
            uint d;
            uint days = 0;

            y = year;
            m = month;
            d = day;

            // Every month has days below 28, so no lookup is needed.
            if (d < 28)
            {
                d++;
                day = d;
                month = m;
                year = y;
                return Dtb.cERROR_SUCCESS;
            }

            Svc.SvcGetNumberOfDaysInMonth(y, m, ref days);
            if (d < days)
            {
                d++;
                day = d;
                month = m;
                year = y;
                return Dtb.cERROR_SUCCESS;
            }

            /* advance to next month */
            d = 1;
            if (m < 12)
            {
                m++;
                day = d;
                month = m;
                year = y;
                return Dtb.cERROR_SUCCESS;
            }

            /* advance to next year */
            m = 1;
            if (y < 2018)
            {
                y++;
                day = d;
                month = m;
                year = y;
                return Dtb.cERROR_SUCCESS;
            }
            return 24;
        }



        /// <summary>
        /// Maps a date to an array element and a byte index. Each year uses 12 blocks of 32 bytes,
        /// and ten years share one element, so 1999 to 2008 use element 0 and 2009 to 2018 use
        /// element 1. For example, y=2005, m=3, d=15 becomes 6, 2 and 14, giving element 0 and
        /// offset 6*384+2*32+14 = 2382. Days 29 to 31 are accepted for every month, so short months
        /// have unused slots. Dates outside the range return 24.
        /// </summary>
        private static uint LclGetScheduleOffset(uint y, uint m, uint d, ref uint pid, ref uint offset)
        {
            uint pid1;
            uint offset1;

            if (y < 1999 || y > 2018)
                return 24;

            if (m < 1 || m > 12)
                return 24;

            if (d < 1 || d > 31)
                return 24;

            y = y - 1999;
            m--;
            d--;
            pid1 = y / 10;
            offset1 = (y % 10) * 32 * 12; /* year */
            offset1 += m * 32; /* month */
            offset1 += d; /* day */
            pid = pid1;
            offset = offset1;
            return Dtb.cERROR_SUCCESS;
        }



        /// <summary>
        /// Reads the raw status byte, including bit 128. An out-of-range date returns 24 and leaves
        /// type at 0.
        /// </summary>
        private static uint LclGetDayStatus(Dtb.cDTB_PRPSCHEDULE[] prop, uint y, uint m, uint d, ref uint type)
        {
            uint status;
            uint pid = 0;
            uint offset = 0;

            type = 0;

            /* get pid offset */
            status = LclGetScheduleOffset(y, m, d, ref pid, ref offset);

            /* if reject then exit here */
            if (status != Dtb.cERROR_SUCCESS)
                return status;

            /* get status mask */
            type = prop[pid].info[offset];
            return Dtb.cERROR_SUCCESS;
        }



        public static uint DtbGetDayStatus(Dtb.cDTB_PRPSCHEDULE[] prop, uint y, uint m, uint d, ref uint type)
        {
            uint status;
            uint type1 = 0;

            /* get status mask */
            status = LclGetDayStatus(prop, y, m, d, ref type1);
            if (status != Dtb.cERROR_SUCCESS)
                return status;

            /* filter out internal status bits */
            type1 &= ~128u;

            /* return result */
            type = type1;
            return Dtb.cERROR_SUCCESS;
        }



        /// <summary>
        /// Writes the byte with no validation and no recomputation. type is truncated to a byte.
        /// </summary>
        public static uint DtbSetDayStatus_Internal(ref Dtb.cDTB_PRPSCHEDULE[] prop, uint y, uint m, uint d, uint type)
        {
            uint pid = 0;
            uint offset = 0;
            uint status;

            /* get pid offset */
            status = LclGetScheduleOffset(y, m, d, ref pid, ref offset);

            /* if reject then exit here */
            if (status != Dtb.cERROR_SUCCESS)
                return status;

            /* set mask */
            prop[pid].info[offset] = (byte)type;
            return Dtb.cERROR_SUCCESS;
        }



        /// <summary>
        /// Validates a status, then writes it. When the low three bits are 3 to 6, the write is
        /// refused with 24 if the date is before today or if tape set type-3 has a count of 0. A
        /// value of 0 and the other low-bit values are written without checks.
        /// </summary>
        private static uint LclSetDayStatus(ref Dtb.cDTB_PRPSCHEDULE[] prop, uint y, uint m, uint d, uint type)
        {
            Svc.cLOCALTIME lt = new Svc.cLOCALTIME();
            uint time = 0;
            uint isPastDate;

            /* get current date */
            Svc.SvcGetTime(ref time);
            Svc.SvcConvertToLocalTime(time, lt);

            /* determine if scheduled date is in the past */
            isPastDate = 0;
            // Together, the three tests mark a date as past when today's year, month and day
            // compare greater. For example, if today is y=2010, m=6, d=15, then day 14 of that
            // month is past but day 15 is not.
            if (lt.year > y) isPastDate = 1;
            if (lt.year >= y && lt.month > m) isPastDate = 1;
            if (lt.year >= y && lt.month >= m && lt.day > d) isPastDate = 1;

            /* validation */
            switch (type & 0x07)
            {
                case 0:
                    break;
                case 3:
                    if (isPastDate != 0)
                        return 24;
                    if (prop[0].tapeSets[0] == 0)
                        return 24;
                    break;
                case 4:
                    if (isPastDate != 0)
                        return 24;
                    if (prop[0].tapeSets[1] == 0)
                        return 24;
                    break;
                case 5:
                    if (isPastDate != 0)
                        return 24;
                    if (prop[0].tapeSets[2] == 0)
                        return 24;
                    break;
                case 6:
                    if (isPastDate != 0)
                        return 24;
                    if (prop[0].tapeSets[3] == 0)
                        return 24;
                    break;
            }

            return DtbSetDayStatus_Internal(ref prop, y, m, d, type);
        }



        public static uint DtbSetDayStatus(ref Dtb.cDTB_PRPSCHEDULE[] prop, uint y, uint m, uint d, uint type)
        {
            /* filter in internal status bits */
            type |= 128;
            // Bit 128 marks the day as set explicitly. LclComputeRotationSchedule keeps such days
            // from today onward instead of recalculating them.
            return LclSetDayStatus(ref prop, y, m, d, type);
        }



        /// <summary>
        /// Walks every day from 1999, month 1, day 1, to the end of 2018, tracking the weekday as
        /// it goes. Days before today lose statuses 3 to 6 that were assigned automatically. Days
        /// from today on are recalculated unless bit 128 is set. prop[0] supplies the mask, tape
        /// sets, schedule type and end-of-week day.
        /// </summary>
        private static uint LclComputeRotationSchedule(ref Dtb.cDTB_PRPSCHEDULE[] prop)
        {
            Svc.cLOCALTIME lt = new Svc.cLOCALTIME();
            uint y, m, d;
            uint dayOfWeek = 0;
            uint time = 0;
            uint status = 0;
            uint day = 0;
            uint y1 = 0, m1 = 0, d1 = 0;
            uint type = 0;
            uint dayType1 = 0;
            uint dayType2 = 0;
            uint pastDatesFlag;

            y = 1999;
            m = 1;
            d = 1;
            dayOfWeek = 1;
            pastDatesFlag = 1;
            day = 1;
            // dayOfWeek is seeded once from the first date and then advanced by one per day,
            // modulo 7.
            Svc.SvcGetDayOfWeek(y, m, d, ref dayOfWeek);
            Svc.SvcGetTime(ref time);
            Svc.SvcConvertToLocalTime(time, lt);
            y1 = lt.year;
            m1 = lt.month;
            d1 = lt.day;
            for (; ; )
            {
                LclGetDayStatus(prop, y, m, d, ref type);
                // Once today is reached, pastDatesFlag stays 0 for the rest of the walk, so
                // reusing y1, m1 and d1 later does not affect this test.
                if (y == y1 && m == m1 && d == d1)
                    pastDatesFlag = 0;

                if (pastDatesFlag != 0)
                {
                    // type is the raw byte here, so explicitly set days (with bit 128) fall
                    // outside 3 to 6 and keep their status.
                    if (type >= 3 && type <= 6)
                        LclSetDayStatus(ref prop, y, m, d, 0);
                }
                else
                {
                    if ((type & 128) != 0)
                    {
                        // An explicitly set day keeps its status unless its tape set now has a
                        // count of 0. The clearing write also drops bit 128.
                        DtbGetDayStatus(prop, y, m, d, ref type);
                        if (type != 0 && prop[0].tapeSets[type - 3] == 0)
                            LclSetDayStatus(ref prop, y, m, d, 0);
                    }
                    else if ((prop[0].dayOfWeekMask & Dtb.cBIT(dayOfWeek)) == 0) /* workbit is off */
                        LclSetDayStatus(ref prop, y, m, d, 0);
                    else if (prop[0].scheduleType == 1)
                        LclSetDayStatus(ref prop, y, m, d, 3);
                    else
                    {
                        // For schedule types other than 1, the first working day reached while
                        // lastRunTime is 0 gets every day-type bit, so it takes the highest status
                        // whose tape set is non-empty. Setting day to 0 makes this happen only
                        // once per walk.
                        if (day != 0 && prop[0].lastRunTime == 0)
                        {
                            dayType1 = 0xFFFFFFFF;
                            day = 0;
                        }
                        else
                        {
                            // Otherwise, the day's own type bits are ORed with those of the
                            // following non-working days up to the next working day. A month or
                            // year end that falls on a day off is therefore handled on the last
                            // working day before it. For example, a working day followed by a
                            // non-working month end gets bit 8.
                            LclGetDayType(y, m, d, prop[0].endOfWeekDay, ref dayType1);
                            y1 = y;
                            m1 = m;
                            d1 = d;
                            LclIncrementDate(ref y1, ref m1, ref d1);

                            /* collect all date types until end of this work week */
                            for (uint i = 1; i < 7; i++)
                            {
                                /* is day of week in work week? */
                                if ((prop[0].dayOfWeekMask & Dtb.cBIT((dayOfWeek + i) % 7)) != 0)
                                    break;

                                /* get date type */
                                LclGetDayType(y1, m1, d1, prop[0].endOfWeekDay, ref dayType2);

                                /* add date type to collection */
                                dayType1 |= dayType2;

                                /* increment day */
                                LclIncrementDate(ref y1, ref m1, ref d1);
                            }
                        }

                        // Later tests override earlier ones, so the winner is the highest of 3, 4
                        // (bit 2), 5 (bit 8) and 6 (bit 32) whose tape set is non-empty. For
                        // example, bits 2 and 8 with tape sets 1 and 2 non-empty give 5. If none
                        // match, the status is 0.
                        status = 0;
                        if ((prop[0].dayOfWeekMask & Dtb.cBIT(dayOfWeek)) != 0 && prop[0].tapeSets[0] != 0)
                            status = 3;
                        if ((dayType1 & 2) != 0 && prop[0].tapeSets[1] != 0)
                            status = 4;
                        if ((dayType1 & 8) != 0 && prop[0].tapeSets[2] != 0)
                            status = 5;
                        if ((dayType1 & 32) != 0 && prop[0].tapeSets[3] != 0)
                            status = 6;
                        LclSetDayStatus(ref prop, y, m, d, status);
                    }
                }

                dayOfWeek++;
                dayOfWeek = dayOfWeek % 7;
                // The loop stops when LclIncrementDate refuses to go past 2018.
                if (LclIncrementDate(ref y, ref m, ref d) != 0)
                    break;
            }
            return Dtb.cERROR_SUCCESS;
        }



        /// <summary>
        /// Changes the schedule type, loads its preset into element 0, then recomputes. Setting the
        /// current type again does nothing. Types 2 to 10 preset end-of-week day 5, mask 62, and
        /// four tape set counts and types; type 10 shares type 3's preset. Values above 10 only
        /// store the type.
        /// </summary>
        public static uint DtbSetScheduleType(ref Dtb.cDTB_PRPSCHEDULE[] prop, uint type)
        {
            uint type1 = 0;
            uint y;
            uint m;
            uint d;
            uint ct;

            if (prop[0].scheduleType == type) return Dtb.cERROR_SUCCESS;
            prop[0].scheduleType = type;

            switch (type)
            {
                // Type 0 empties the tape sets and the mask and clears automatic statuses 3 to 6
                // on all day slots. Explicitly set days keep their bytes because the raw value
                // includes bit 128.
                case 0:
                    ct = 0;
                    while (ct < 4)
                    {
                        prop[0].tapeSets[ct] = 0;
                        prop[0].tapeType[ct] = 0;
                        ct++;
                    }
                    prop[0].dayOfWeekMask = 0;
                    prop[0].endOfWeekDay = 0;
                    for (y = 1999; y <= 2018; y++)
                    {
                        for (m = 1; m <= 12; m++)
                        {
                            for (d = 1; d <= 31; d++)
                            {
                                LclGetDayStatus(prop, y, m, d, ref type1);
                                if (type1 >= 3 && type1 <= 6)
                                    LclSetDayStatus(ref prop, y, m, d, 0);
                            }
                        }
                    }
                    break;

                case 1:
                    for (y = 1999; y <= 2018; y++)
                    {
                        for (m = 1; m <= 12; m++)
                        {
                            for (d = 1; d <= 31; d++)
                            {
                                // The filtered value is used, so explicit days with 4 to 6 are
                                // rewritten to 3 as well and lose bit 128. This runs before the
                                // tape sets are reset, so LclSetDayStatus checks the old
                                // tapeSets[0] and refuses past dates.
                                DtbGetDayStatus(prop, y, m, d, ref type1);
                                if (type1 > 3 && type1 <= 6)
                                    LclSetDayStatus(ref prop, y, m, d, 3);
                            }
                        }
                    }
                    ct = 0;
                    while (ct < 4)
                    {
                        prop[0].tapeSets[ct] = 0;
                        prop[0].tapeType[ct] = 0;
                        ct++;
                    }
                    prop[0].tapeSets[0] = 1;
                    prop[0].tapeType[0] = 3;
                    // Only one tape set remains. The working-day mask is 62 only when isBackup is
                    // non-zero; otherwise no day is a working day.
                    if (prop[0].isBackup != 0)
                        prop[0].dayOfWeekMask = 62;
                    else
                        prop[0].dayOfWeekMask = 0;
                    prop[0].endOfWeekDay = 0;
                    break;

                case 2:
                    prop[0].endOfWeekDay = 5;
                    prop[0].dayOfWeekMask = 62;
                    prop[0].tapeSets[0] = 12;
                    prop[0].tapeType[0] = 1;
                    prop[0].tapeSets[1] = 8;
                    prop[0].tapeType[1] = 3;
                    prop[0].tapeSets[2] = 8;
                    prop[0].tapeType[2] = 3;
                    prop[0].tapeSets[3] = 2;
                    prop[0].tapeType[3] = 3;
                    break;

                case 3:
                case 10:
                    prop[0].endOfWeekDay = 5;
                    prop[0].dayOfWeekMask = 62;
                    prop[0].tapeSets[0] = 8;
                    prop[0].tapeType[0] = 1;
                    prop[0].tapeSets[1] = 8;
                    prop[0].tapeType[1] = 3;
                    prop[0].tapeSets[2] = 7;
                    prop[0].tapeType[2] = 3;
                    prop[0].tapeSets[3] = 2;
                    prop[0].tapeType[3] = 3;
                    break;

                case 4:
                    prop[0].endOfWeekDay = 5;
                    prop[0].dayOfWeekMask = 62;
                    prop[0].tapeSets[0] = 6;
                    prop[0].tapeType[0] = 1;
                    prop[0].tapeSets[1] = 6;
                    prop[0].tapeType[1] = 3;
                    prop[0].tapeSets[2] = 6;
                    prop[0].tapeType[2] = 3;
                    prop[0].tapeSets[3] = 2;
                    prop[0].tapeType[3] = 3;
                    break;

                case 5:
                    prop[0].endOfWeekDay = 5;
                    prop[0].dayOfWeekMask = 62;
                    prop[0].tapeSets[0] = 4;
                    prop[0].tapeType[0] = 2;
                    prop[0].tapeSets[1] = 4;
                    prop[0].tapeType[1] = 3;
                    prop[0].tapeSets[2] = 4;
                    prop[0].tapeType[2] = 3;
                    prop[0].tapeSets[3] = 0;
                    prop[0].tapeType[3] = 3;
                    break;

                case 6:
                    prop[0].endOfWeekDay = 5;
                    prop[0].dayOfWeekMask = 62;
                    prop[0].tapeSets[0] = 4;
                    prop[0].tapeType[0] = 2;
                    prop[0].tapeSets[1] = 4;
                    prop[0].tapeType[1] = 3;
                    prop[0].tapeSets[2] = 3;
                    prop[0].tapeType[2] = 3;
                    prop[0].tapeSets[3] = 0;
                    prop[0].tapeType[3] = 3;
                    break;

                case 7:
                    prop[0].endOfWeekDay = 5;
                    prop[0].dayOfWeekMask = 62;
                    prop[0].tapeSets[0] = 4;
                    prop[0].tapeType[0] = 2;
                    prop[0].tapeSets[1] = 4;
                    prop[0].tapeType[1] = 3;
                    prop[0].tapeSets[2] = 2;
                    prop[0].tapeType[2] = 3;
                    prop[0].tapeSets[3] = 0;
                    prop[0].tapeType[3] = 3;
                    break;

                case 8:
                    prop[0].endOfWeekDay = 5;
                    prop[0].dayOfWeekMask = 62;
                    prop[0].tapeSets[0] = 4;
                    prop[0].tapeType[0] = 2;
                    prop[0].tapeSets[1] = 1;
                    prop[0].tapeType[1] = 3;
                    prop[0].tapeSets[2] = 0;
                    prop[0].tapeType[2] = 3;
                    prop[0].tapeSets[3] = 0;
                    prop[0].tapeType[3] = 3;
                    break;

                case 9:
                    prop[0].endOfWeekDay = 5;
                    prop[0].dayOfWeekMask = 62;
                    prop[0].tapeSets[0] = 2;
                    prop[0].tapeType[0] = 2;
                    prop[0].tapeSets[1] = 2;
                    prop[0].tapeType[1] = 3;
                    prop[0].tapeSets[2] = 0;
                    prop[0].tapeType[2] = 3;
                    prop[0].tapeSets[3] = 0;
                    prop[0].tapeType[3] = 3;
                    break;
            }

            // Every branch, unknown types included, ends with a full recompute.
            LclComputeRotationSchedule(ref prop);
            return Dtb.cERROR_SUCCESS;
        }



        public static uint DtbGetScheduleType(Dtb.cDTB_PRPSCHEDULE[] prop, ref uint type)
        {
            type = prop[0].scheduleType;
            return Dtb.cERROR_SUCCESS;
        }



        /// <summary>
        /// Sets or clears one weekday bit. If the bit already has the requested state, it returns
        /// without recomputing.
        /// </summary>
        public static uint DtbSetDayOfWeekMask(ref Dtb.cDTB_PRPSCHEDULE[] prop, uint dayOfWeek, uint select)
        {
            if (select != 0)
            {
                if ((prop[0].dayOfWeekMask & Dtb.cBIT(dayOfWeek)) != 0)
                    return Dtb.cERROR_SUCCESS;

                prop[0].dayOfWeekMask |= (byte)Dtb.cBIT(dayOfWeek);
            }
            else
            {
                if ((prop[0].dayOfWeekMask & (byte)Dtb.cBIT(dayOfWeek)) == 0)
                    return Dtb.cERROR_SUCCESS;

                prop[0].dayOfWeekMask &= (byte)~Dtb.cBIT(dayOfWeek);
            }

            LclComputeRotationSchedule(ref prop);
            return Dtb.cERROR_SUCCESS;
        }



        public static uint DtbGetDayOfWeekMask(Dtb.cDTB_PRPSCHEDULE[] prop, uint dayOfWeek, ref uint select)
        {
            if ((prop[0].dayOfWeekMask & Dtb.cBIT(dayOfWeek)) != 0)
                select = 1;
            else
                select = 0;
            return Dtb.cERROR_SUCCESS;
        }



        /// <summary>
        /// type is a day status from 3 to 6, mapped to tape set slot type-3.
        /// </summary>
        public static uint DtbGetTapeSetInfo(Dtb.cDTB_PRPSCHEDULE[] prop, uint type, ref uint backupType, ref uint count)
        {
            count = prop[0].tapeSets[type - 3];
            backupType = prop[0].tapeType[type - 3];
            return Dtb.cERROR_SUCCESS;
        }



        /// <summary>
        /// A backupType of 0 forces an empty set, and any other backupType forces at least one set.
        /// The schedule is recomputed only when the set switches between empty and non-empty,
        /// because LclComputeRotationSchedule only tests counts against zero. For example, changing
        /// 8 to 4 keeps the days as they are, while 0 to 2 recomputes.
        /// </summary>
        public static uint DtbSetTapeSetInfo(ref Dtb.cDTB_PRPSCHEDULE[] prop, uint type, uint backupType, uint count)
        {
            if (backupType == 0)
                count = 0;
            else if (count == 0)
                count = 1;
            uint oldCount = prop[0].tapeSets[type - 3];
            prop[0].tapeSets[type - 3] = (ushort)count;
            prop[0].tapeType[type - 3] = (byte)backupType;
            if ((oldCount != 0 && count == 0) || (oldCount == 0 && count != 0)) LclComputeRotationSchedule(ref prop);
            return Dtb.cERROR_SUCCESS;
        }



        /// <summary>
        /// Recomputes only when the value changes, since the end-of-week day decides which days
        /// carry bit 2.
        /// </summary>
        public static uint DtbSetEndOfWeekProcessingDay(ref Dtb.cDTB_PRPSCHEDULE[] prop, uint dayOfWeek)
        {
            if (dayOfWeek == prop[0].endOfWeekDay)
                return Dtb.cERROR_SUCCESS;
            prop[0].endOfWeekDay = (byte)dayOfWeek;
            LclComputeRotationSchedule(ref prop);
            return Dtb.cERROR_SUCCESS;
        }



        public static uint DtbGetEndOfWeekProcessingDay(Dtb.cDTB_PRPSCHEDULE[] prop, ref uint dayOfWeek)
        {
            dayOfWeek = prop[0].endOfWeekDay;
            return Dtb.cERROR_SUCCESS;
        }



        /// <summary>
        /// Stores the time without recomputing, since no day status depends on it.
        /// </summary>
        public static uint DtbSetStartTime(ref Dtb.cDTB_PRPSCHEDULE[] prop, uint startTime)
        {
            /* set fields */
            prop[0].startTime = (uint)startTime;
            return Dtb.cERROR_SUCCESS;
        }



        public static uint DtbGetStartTime(Dtb.cDTB_PRPSCHEDULE[] prop, ref uint startTime)
        {
            /* get fields */
            startTime = prop[0].startTime;
            return Dtb.cERROR_SUCCESS;
        }
    }
}
