/*
 * Implements a component licensing check that reads a license key and customer name from the local
 * machine registry and turns them into a License object. GetLicense loads the values, swaps a
 * placeholder key for a freshly generated trial key, and calls IsKeyValid. IsKeyValid divides each
 * of the four dash-separated numbers by its multiplier through fig, compares a digit-sum checksum,
 * and then applies per-type rules. As a side effect it records the start date and type in instance
 * fields, which GetLicense copies into the returned MyLicense. CreateLicense and CreateDevLicense
 * build keys by the inverse multiplication, so they must stay in step with the checks.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using Microsoft.Win32;

namespace EvroRo
{
    public class WelmeNiaLicenseProvider : LicFileLicenseProvider
    {
        /// <summary>
        /// Reset to null at the start of every GetLicense call, so a failed check never returns an
        /// earlier call's license.
        /// </summary>
        private MyLicense lic;
        private DateTime _startDate;
        private LicType _type;

        private const int VAL1 = 8522123;
        private const int VAL2 = 2808609;
        private const int VAL3 = 7599933;
        private const int VAL4 = 5856284;
        public enum LicType
        {
            Trial = 954, Developer = 888, Enterprise = 254
        }

        /// <summary>
        /// Reads the decimal digits as yyyyMMdd. A number with fewer than eight digits makes
        /// Substring throw, and an impossible month or day makes the DateTime constructor throw.
        /// Both cases return the fixed fallback date.
        /// </summary>
        private DateTime ParseDate(int dateNum)
        {
            try
            {
                int year = int.Parse(dateNum.ToString().Substring(0, 4));
                int month = int.Parse(dateNum.ToString().Substring(4, 2));
                int day = int.Parse(dateNum.ToString().Substring(6, 2));
                return new DateTime(year, month, day);
            }
            catch (Exception)
            {

                return new DateTime(1980, 1, 1);
            }
        }

        /// <summary>
        /// Undoes the key encoding by dividing by the multiplier chosen by i: 1 uses VAL2, 2 uses
        /// VAL1, 3 uses VAL3 and 4 uses VAL4. The cast truncates any remainder, and any other i
        /// yields 0.
        /// </summary>
        private int fig(decimal v1, short i)
        {
            int v2 = 0;
            switch (i)
            {
                case 1: v2 = (int)(v1 / VAL2); break;

                case 2: v2 = (int)(v1 / VAL1); break;

                case 3: v2 = (int)(v1 / VAL3); break;

                case 4: v2 = (int)(v1 / VAL4); break;

            }
            return v2;

        }

        /// <summary>
        /// Returns false for empty input. Non-numeric parts make decimal.Parse throw, and
        /// GetLicense catches that as a failure. Parts after the fourth are ignored.
        /// </summary>
        protected bool IsKeyValid(string key, Type type, string cName)
        {

            if (key != null && key != "")
            {
                string[] sPals = key.Split(new char[] { '-' });
                bool isValid = false;

                if (sPals.Length < 4) return false;

                int sumControl = fig(decimal.Parse(sPals[3]), 1);
                int fi1 = fig(decimal.Parse(sPals[0]), 2);

                int fi2 = fig(decimal.Parse(sPals[1]), 3);
                int fi3 = fig(decimal.Parse(sPals[2]), 4);
                int sCheck = 0;

                // The checksum is the sum of the decimal digits of all three decoded parts. For
                // example, type 254 adds 2+5+4=11 and control 586 adds 5+8+6=19.
                foreach (char item in fi1.ToString())
                {
                    sCheck += int.Parse(item.ToString());
                }

                foreach (char item in fi2.ToString())
                {
                    sCheck += int.Parse(item.ToString());
                }

                foreach (char item in fi3.ToString())
                {
                    sCheck += int.Parse(item.ToString());
                }

                if (sumControl != sCheck) return false;

                isValid = true;
                // These fields are set before any type rule runs, so they hold the decoded values
                // even when the check later fails.
                int date = fi1;
                _type = (LicType)fi2;
                DateTime date2 = ParseDate(date);
                _startDate = date2;
                switch ((LicType)fi2)
                {
                    case LicType.Enterprise: isValid = true; break;

                    case LicType.Developer:
                        {
                            int cRes = 0;
                            foreach (char item in cName)
                            {
                                // char.GetNumericValue returns -1 for non-digit characters, so
                                // after Math.Abs every letter counts as 1 and each digit counts as
                                // its own value.
                                cRes += Math.Abs((int)char.GetNumericValue(item.ToString(), 0));
                            }
                            // Developer keys return here, so they skip both the date check and the
                            // 586 control check below.
                            if (cRes == fi3) return true; else return false;

                        }

                    case LicType.Trial:
                        {
                            // A trial is accepted only when its start date falls within the last
                            // 29 days up to today. A start exactly 30 days ago, or a start in the
                            // future, fails.
                            if (date2.AddDays(30) <= DateTime.Today) return false;
                            if (date2 > DateTime.Today) return false;
                            isValid = true;
                            break;

                        }

                    default: return false;

                }

                // Trial and Enterprise keys must carry the control value 586 that CreateLicense
                // writes as the third part.
                if (fi3 != 586) return false; else
                    isValid = true;



                return isValid;
            }
            return false;

        }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            lic = null;
            if (context != null)
            {
                string key = null;

                RegistryKey rk = null;
                try
                {
                    // In any other usage mode lic stays null.
                    if (context.UsageMode == LicenseUsageMode.Runtime)
                    {
                        rk = Registry.LocalMachine.OpenSubKey("Software\\WelmeNia\\SQLDataScripter", true);
                        // A missing registry key or value causes a NullReferenceException here,
                        // which the catch turns into a null result.
                        key = rk.GetValue("lk").ToString();
                        string cName = rk.GetValue("Customer").ToString();
                        // A stored placeholder is replaced by a trial key dated today and written
                        // back, so the 30-day window starts on that first run.
                        if (key == "WelmeNia")
                        {
                            key = CreateLicense(LicType.Trial);
                            rk.SetValue("lk", key);
                        }
                        if (key != null && IsKeyValid(key, type, cName))
                        {
                            lic = new MyLicense(this, key);
                            // This copy depends on IsKeyValid having just stored _startDate and
                            // _type.
                            lic._startDate = _startDate;
                            lic._type = _type;
                            lic._name = cName;

                        }
                    }

                }
                catch (Exception)
                {
                    return null;

                }
                finally
                {
                    if (rk != null)
                        rk.Close();

                }

            }
            return lic;
        }

        public static string CreateLicense(LicType ver)
        {
            // Builds today as an eight-digit yyyyMMdd integer, which is the form ParseDate reads
            // back.
            int date = int.Parse(DateTime.Today.Year.ToString("0000") + DateTime.Today.Month.ToString("00") + DateTime.Today.Day.ToString("00"));
            decimal d1 = (decimal)date * VAL1;
            int type = (int)ver;
            decimal d2 = (decimal)type * VAL3;
            int control = 586;
            decimal d3 = (decimal)control * VAL4;
            int total = 0;
            foreach (char item in date.ToString())
            {
                total += int.Parse(item.ToString());
            }
            foreach (char item in type.ToString())
            {
                total += int.Parse(item.ToString());
            }
            foreach (char item in control.ToString())
            {
                total += int.Parse(item.ToString());
            }
            // The fourth part is the digit sum times VAL2, matching fig case 1 and the checksum in
            // IsKeyValid.
            decimal d4 = (decimal)total * VAL2;
            return d1 + "-" + d2 + "-" + d3 + "-" + d4;
        }
        public static string CreateDevLicense(string name)
        {
            // The year, month and day are taken from different offsets of today. The Developer
            // check never looks at this date, which only ends up in StartDate.
            int date = int.Parse(DateTime.Today.AddYears(-3).Year.ToString("0000") + DateTime.Today.AddMonths(2).Month.ToString("00") + DateTime.Today.AddDays(-6).Day.ToString("00"));
            decimal d1 = (decimal)date * VAL1;
            int type = (int)LicType.Developer;
            decimal d2 = (decimal)type * VAL3;
            int cRes = 0;
            foreach (char item in name)
            {
                cRes += Math.Abs((int)char.GetNumericValue(item.ToString(), 0));
            }
            // Here the third part carries the name's digit sum instead of 586, which is the value
            // the Developer branch compares against.
            decimal d3 = (decimal)cRes * VAL4;
            int total = 0;
            foreach (char item in date.ToString())
            {
                total += int.Parse(item.ToString());
            }
            foreach (char item in type.ToString())
            {
                total += int.Parse(item.ToString());
            }
            foreach (char item in cRes.ToString())
            {
                total += int.Parse(item.ToString());
            }
            decimal d4 = (decimal)total * VAL2;

            return d1 + "-" + d2 + "-" + d3 + "-" + d4;
        }

        /// <summary>
        /// Holds the key together with the type, start date and customer name that the provider
        /// copies in after validation. Dispose releases nothing.
        /// </summary>
        public class MyLicense : License
        {
            WelmeNiaLicenseProvider owner;
            string key;
            internal LicType _type;
            internal DateTime _startDate;
            internal string _name;

            public LicType Type
            {
                get { return _type; }

            }

            public string Name
            {
                get { return _name; }

            }

            public DateTime StartDate
            {
                get { return _startDate; }

            }
            public MyLicense(WelmeNiaLicenseProvider owner, string key)
            {
                this.owner = owner;
                this.key = key;
            }

            public override string LicenseKey
            {
                get { return key; }
            }
            public override void Dispose()
            {
            }
        }

    }
}
