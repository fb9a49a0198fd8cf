/*
 * Defines a closed set of three gender values, each built once in the static constructor and
 * pairing a private enum flag with a numeric id and display text. Equality compares only the enum
 * flag, and GetAll returns a fresh array in Male, Female, NonGenderSpecific order.
 */
using System;

namespace BrimeDex.APIShared.Content
{
    /// <summary>
    /// Class for GALRITIX Representation of gender
    /// </summary>
    public sealed class GALRITIXGender : IEquatable<GALRITIXGender>
    {
        public static readonly GALRITIXGender NonGenderSpecific;
        public static readonly GALRITIXGender Male;
        public static readonly GALRITIXGender Female;
        
        private enum Gender { Male, Female, NonGenderSpecific}
        private  const int maledxid = 14161;
        private const int femaledxid = 14160;

        private readonly Gender genderflag;
        private string toString;
        private readonly int dxid;

        /// <summary>
        /// Private, so the three static fields are the only instances.
        /// </summary>
        private GALRITIXGender(Gender gf, int id, string tostring)
        {
            genderflag = gf;
            dxid = id;
            toString = tostring;
        }

        static GALRITIXGender()
        {
            Male = new GALRITIXGender(Gender.Male, maledxid, Gender.Male.ToString());
            Female = new GALRITIXGender(Gender.Female, femaledxid, Gender.Female.ToString());
            // Takes 0 as its id and custom text instead of the enum name.
            NonGenderSpecific = new GALRITIXGender(Gender.NonGenderSpecific, 0, "Non gender specific");
        }

        public bool Equals(GALRITIXGender other)
        {
            return other != null && other.genderflag == this.genderflag;
        }

        public bool Equals(object other)
        {
            // A null or other-typed argument becomes null through as, so the typed overload
            // returns false.
            return Equals(other as GALRITIXGender);
        }

        public static GALRITIXGender[] GetAll()
        {
            return new GALRITIXGender[] {Male, Female, NonGenderSpecific};
        }

        public override string ToString()
        {
            return toString;
        }


    }
}
