namespace SharedClass.MivoLio
{
    public class SharedClassTod
    {
        /// <summary>
        /// Turns an 8-digit yyyyMMdd date into yyyy-MM-dd; years above 2100 are Buddhist Era and lose 543.
        /// Other values are returned as given.
        /// </summary>
        public string GetFormatDateStartAndExpireInsurance(string date)
        {
            if (!string.IsNullOrEmpty(date) && date.Length == 8)
            {
                int year = int.Parse(date.Substring(0, 4));
                if (year > 2100)
                {
                    year = year - 543;
                }
                date = string.Format("{0}-{1}-{2}", year, date.Substring(4, 2), date.Substring(6, 2));
            }
            return date;
        }
    }
}
