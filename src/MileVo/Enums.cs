using System;

namespace MileVo
{
    /// <summary>
    /// Values are distinct bits, so several technologies can be combined with bitwise OR in one
    /// value; a new member must take the next unused power of two (16) to avoid overlapping an
    /// existing flag, for example MIFAREClassic | MIFAREDESFire gives 10.
    /// </summary>
    [Flags]
    public enum SeltenorCardTechEnforcement
    {
        /// <summary>Enables MIFARE125</summary>
        MIFARE125 = 1,

        /// <summary>Enables Mifare Classic</summary>
        MIFAREClassic = 2,

        /// <summary>Enables Mifare Plus</summary>
        MIFAREPlus = 4,

        /// <summary>Enables Mifare DESFire</summary>
        MIFAREDESFire = 8,
    };

    /// <summary>
    /// Contains a list of card technology types supported by the Engage.
    /// </summary>
    public enum AllegionEngageCardTechEnforcement
    {
        /// <summary>
        /// No card technology types supported.
        /// </summary>
        aecteNONE = 0,

        /// <summary>
        /// MIFARE, DESFire496 or DESFire EV1/EV2/EV3
        /// </summary>
        aecteMIFARE_DESFIRE = 1,

        /// <summary>
        /// MIFARE 1K or 4K
        /// </summary>
        aecteMIFARE_CLASSIC = 2,

        /// <summary>
        /// HID Proximity
        /// </summary>
        aectePROX_HID = 4,

        /// <summary>
        /// MIFARE 1K / 4K, MIFARE DESFire (including EV1/EV2/EV3) and HID Proximity
        /// </summary>
        aecteALL = aecteMIFARE_CLASSIC + aecteMIFARE_DESFIRE + aectePROX_HID,

        /// <summary>
        /// Default supported card types.
        /// </summary>
        aecteDEFAULT = aecteMIFARE_DESFIRE,
    }
}
