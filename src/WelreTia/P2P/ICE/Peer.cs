/*
 * Identifies a participant by sid and internal ID. It also holds the transport mode it uses and
 * the UDP endpoints it was reached at. The token sent during punching is derived from the sid
 * alone, so both sides compute the same value for the same peer.
 */
#region

using System;
using System.Collections.Generic;
using System.Net;
using NCindy.Util;

#endregion

namespace WelreTia.P2P.ICE
{
    public class Peer
    {
        private readonly long _sid;

        private readonly string _internalID;

        public long Sid
        {
            get { return _sid; }
        }

        public string InternalID
        {
            get { return _internalID; }
        }

        /// <summary>
        /// Two Peers are equal when sid, Mode and first usable endpoint match. InternalID is not
        /// compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj is Peer)
            {
                var other = (Peer) obj;
                if (_sid != other._sid || Mode != other.Mode ||
                    !Equals(FirstEndPoint, other.FirstEndPoint))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Combines the same three fields that Equals compares, keeping equal peers' hashes equal.
        /// </summary>
        public override int GetHashCode()
        {
            IPEndPoint first = FirstEndPoint;
            return _sid.GetHashCode() ^ (first == null ? 0 : first.GetHashCode()) ^ Mode.GetHashCode();
        }

        public override string ToString()
        {
            return String.Format("Sid:{0}, Mode:{1}, First endpoint:{2}", _sid, Mode,
                                 FirstEndPoint == null ? "Null" : FirstEndPoint.ToString());
        }

        #region candidate

        private TransportMode mode = TransportMode.P2PV2;

        //P2PTransport时应该使用的协议类型
        public TransportMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        //TCP连接的候选路线。
        private readonly List<IPEndPoint> candidateTcpEndPoints = new List<IPEndPoint>();

        //TCP连接的候选路线。
        public List<IPEndPoint> CandidateTcpEndPoints
        {
            get { return candidateTcpEndPoints; }
        }

        //UDP Usable EndPoint..
        private readonly List<IPEndPoint> usableEndPoints = new List<IPEndPoint>();


        /// <summary>
        /// Returns null when no endpoint has been added. Otherwise it returns the earliest one
        /// added.
        /// </summary>
        public IPEndPoint FirstEndPoint
        {
            get
            {
                if (usableEndPoints.Count == 0)
                {
                    return null;
                }
                IPEndPoint aep;
                lock (usableEndPoints)
                {
                    aep = usableEndPoints[0];
                }
                return aep;
            }
        }

        #endregion

        /// <summary>
        /// Ignores an endpoint already in the list, so insertion order decides FirstEndPoint.
        /// </summary>
        public void AddUsableEndPoint(IPEndPoint iep)
        {
            lock (usableEndPoints)
            {
                if (!usableEndPoints.Contains(iep))
                {
                    usableEndPoints.Add(iep);
                }
            }
        }

        public Peer(long sid,string internalID)
        {
            _sid = sid;
            _internalID = internalID;
        }

        /// <summary>
        /// Recomputed on every read by CryptoHelper.GetMD5 over the 8 bytes of the sid.
        /// </summary>
        public string PeerToken
        {
            get { return CryptoHelper.GetMD5(BitConverter.GetBytes(_sid)); }
        }
    }
}
