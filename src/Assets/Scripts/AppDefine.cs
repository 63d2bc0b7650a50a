using System;
using System.Collections.Generic;

public class AppDefine
{
    //--------------------------------------------------------------------------
    // User Data (saved as a binary file)
    //--------------------------------------------------------------------------

    [Serializable]
    public class UserData
    {
        public Crypt_Float Meter_Best;
        public Crypt_Float Meter_Total;

        public Crypt_Int UserCoin;
        public Crypt_Int TotalCoin;

        public List<string> List_GotFishId = new List<string>();
        public Dictionary<string, string> DIc_FishName = new Dictionary<string, string>();

        public string SelectFish = "RANDOM";

        public DateTime DateTime_Leave;
        public DateTime DateTime_LastVideoView;

        public int TodayAdsView;
        public int TotalPlay;
    }

    //--------------------------------------------------------------------------
    // Crypt Number : the value's bits XOR a random key made per object
    //--------------------------------------------------------------------------

    static readonly Random Rand_CryptKey = new Random();

    static int NewCryptKey()
    {
        return Rand_CryptKey.Next(1, int.MaxValue);
    }

    [Serializable]
    public class Crypt_Float
    {
        int cryptKey;
        int cryptValue;

        public Crypt_Float()
        {
            cryptKey = NewCryptKey();
            cryptValue = cryptKey;
        }

        public float Number
        {
            get { return BitConverter.Int32BitsToSingle(cryptValue ^ cryptKey); }
            set { cryptValue = BitConverter.SingleToInt32Bits(value) ^ cryptKey; }
        }
    }

    [Serializable]
    public class Crypt_Int
    {
        int cryptKey;
        int cryptValue;

        public Crypt_Int()
        {
            cryptKey = NewCryptKey();
            cryptValue = cryptKey;
        }

        public int Number
        {
            get { return cryptValue ^ cryptKey; }
            set { cryptValue = value ^ cryptKey; }
        }
    }
}
