/*
 * Stores, for the signatures played before and after an item, whether each comes from the global
 * setting, from a file set on the item, or is absent, as codes 1, 2 or 0, with a file path for
 * each side. SetSignature writes these codes, the Is… properties read them as bits, and
 * GetSignature turns them into the file path to play.
 */
using System;

namespace Rozhlas.Objects
{
    [Serializable]
    public class SignatureItem : DaysItem
    {
        string m_signatureFilePathBefore = null;
        string m_signatureFilePathAfter = null;
        int m_signatureBefore = 0;
        int m_signatureAfter = 0;

        public string SignatureFilePathBefore { get => m_signatureFilePathBefore; set => Set<string>(nameof(SignatureFilePathBefore), ref m_signatureFilePathBefore, value); }
        public string SignatureFilePathAfter { get => m_signatureFilePathAfter; set => Set<string>(nameof(SignatureFilePathAfter), ref m_signatureFilePathAfter, value); }
        public int SignatureBefore { get => m_signatureBefore; set => Set<int>(nameof(SignatureBefore), ref m_signatureBefore, value); }
        public int SignatureAfter { get => m_signatureAfter; set => Set<int>(nameof(SignatureAfter), ref m_signatureAfter, value); }

        /// <summary>
        /// The setting wins over the file when both flags are true, so (true, true, false, false)
        /// stores 1 before and 0 after.
        /// </summary>
        public void SetSignature(bool beforeBySetting, bool beforeByFile, bool afterBySetting, bool afterByFile)
        {
            int v = 0;
            if (beforeBySetting) v = 1;
            else if (beforeByFile) v = 2;
            SignatureBefore = v;

            v = 0;
            if (afterBySetting) v = 1;
            else if (afterByFile) v = 2;
            SignatureAfter = v;
        }

        /// <summary>
        /// Returns null when that side has no signature, the global setting's path when bit 1 is
        /// set, and the item's own path otherwise; a stored 3 counts as by-setting.
        /// </summary>
        public string GetSignature(Setting setting, bool before)
        {
            if (before)
            {
                if(!IsAnySignatureBefore) return null;
                if (!IsSignatureBeforeBySetting)
                    return SignatureFilePathBefore;
                else
                    return setting.SignatureBefore;
            }
            else
            {
                if(!IsAnySignatureAfter) return null;
                if (!IsSignatureAfterBySetting)
                    return SignatureFilePathAfter;
                else
                    return setting.SignatureAfter;
            }
        }


        /// <summary>
        /// The codes are tested as bits, so any value with bit 1 or bit 2 set counts as a
        /// signature.
        /// </summary>
        public bool IsSignatureBeforeBySetting { get { return (SignatureBefore & 1) == 1; } }
        public bool IsSignatureBeforeByFile { get { return (SignatureBefore & 2) == 2; } }
        public bool IsAnySignatureBefore { get { return (IsSignatureBeforeBySetting || IsSignatureBeforeByFile); } }
        public bool IsSignatureAfterBySetting { get { return (SignatureAfter & 1) == 1; } }
        public bool IsSignatureAfterByFile { get { return (SignatureAfter & 2) == 2; } }
        public bool IsAnySignatureAfter { get { return (IsSignatureAfterBySetting || IsSignatureAfterByFile); } }
    }
}
