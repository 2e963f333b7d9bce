/*
 * OptionFlags lists None and single-bit values from 1 to 8192 plus 65536, each named after its
 * value; Option65536 is declared first but is the largest.
 */
namespace DataAccess {
    public enum OptionFlags {
        Option65536 = 0x010000,
        None = 0,
        Option1 = 1,
        Option2 = 2,
        Option4 = 4,
        Option8 = 8,
        Option16 = 16,
        Option32 = 32,
        Option64 = 64,
        Option128 = 128,
        Option256 = 256,
        Option512 = 512,
        Option1024 = 1024,
        Option2048 = 2048,
        Option4096 = 4096,
        Option8192 = 8192
    } 
   }
