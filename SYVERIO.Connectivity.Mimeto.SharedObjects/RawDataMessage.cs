/*
 * Serializable message carrying an unprocessed byte payload; Data hands back the very array
 * reference it was given, with no copy.
 */
using System;
using SYVERIO.Connectivity.Mimeto.Utilities;

namespace SYVERIO.Connectivity.Mimeto.SharedObjects
{
    [Feature(Feature.MIMETO_RAW_DATA)]
    [Feature(Feature.CLASSICACM_RAWDATA)]
    [Serializable]
    public class RawDataMessage : IMessage
    {
        #region Properties

        private byte[] _data;

        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }

        #endregion
    }
}
