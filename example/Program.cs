/*
 * Registers the MySqlConnector provider, then prints four values that the library computes from
 * content it loads from the database. These are a 500 mg dose in grams, a dose per unit 901
 * applied to a 70 kg patient, the weekly dose count of frequency 2, and the oral route's adverb.
 */
using System;
using System.Data.Common;
using BrimeDex.APIShared;
using BrimeDex.APIShared.Content;
using MySqlConnector;

namespace BrimeDex.APIShared.Example
{
    /// <summary>
    /// Registers the database provider that App.config names, then prints a few results that the
    /// library computes from the reference content in the database.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Runs before anything else because every later line loads its content through this
            // provider.
            DbProviderFactories.RegisterFactory("MySqlConnector", MySqlConnectorFactory.Instance);

            MeasuredAmount dose = new MeasuredAmount(500, UnitOfMeasure.Milligram);
            Console.WriteLine("{0} = {1}", dose, dose.Convert(UnitOfMeasure.Gram));

            // GetInstanceX throws when the row is missing, where GetInstance would give null.
            UnitOfMeasure mgPerKg = UnitOfMeasure.GetInstanceX(901);
            MeasuredAmount perKg = new MeasuredAmount(2, mgPerKg);
            PatientWeight weight = new PatientWeight(70, UnitOfMeasure.Kilogram);
            Console.WriteLine("{0} for {1} kg: {2}", perKg, weight.PatientWeightinKilograms, perKg.ApplyPatientParameter(weight));

            FrequencyInterval twiceDaily = FrequencyInterval.GetInstanceX(2);
            // One week is passed as a MeasuredAmount because the method takes the period as an
            // amount of a time unit.
            Console.WriteLine("{0}: {1} doses a week", twiceDaily, twiceDaily.GetDosesPerTimeInterval(new MeasuredAmount(1, UnitOfMeasure.Week)));
            Console.WriteLine("{0} is given {1}", ClinicalRoute.Oral, ClinicalRoute.Oral.Adverb);
        }
    }
}
