using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System;

using UnityEngine;

/// <summary>
/// 랭킹 서버에 연결하는 소켓 입니다.
/// </summary>
public class RankingSocket : GameSocket
{
    public enum Mode
    {
        CONNECTING = 0, // 접속 중
        CONNECTED, // 접속 완료
        REQ_FRIEND_LIST, // 친구 리스트 요청
        ACK_FRIEND_LIST, // 친구 리스트 수신
        REQ_UPDATE_FRIEND_INFO, // 친구 정보 갱신 요청
        ACK_UPDATE_FRIEND_INFO, // 친구 정보 수신
        REQ_RANK_FACEBOOK, // 랭킹 점수 전송
        ACK_RANK_FACEBOOK, // 랭킹 점수 수신
        DISCONNECTED, // 접속 해제
    }

    protected Mode _mode;
    // Replies still due for the packets of the last friend update.
    protected int _pendingUpdateCount;

    protected ReadMemoryStream _packetStream;

	public RankingSocket(string targetHost): base(targetHost)
	{
        _packetStream = new ReadMemoryStream(_received);
    }

    public Mode mode
    {
        get { return _mode; }
    }

    protected override void onConnected(Exception e)
    {
        Debug.Log(string.Empty);
        if (e != null)
        {
            Debug.LogError(e.ToString());
            return;
        }

        Send_FRS_CS_CONNECT();
    }

    protected override void onDisconnected(Exception e)
    {
        _mode = Mode.DISCONNECTED;

        if (e != null)
        {
            Debug.LogError(e.ToString());
            return;
        }
    }

    protected override void asyncParse()
    {
        int parsed = 0;
        ushort packetLength;

        // Loops while at least one full header is buffered, so several packets that arrive in one
        // read are all handled in turn.
        while (parsed + RankingProtocol.RANKING_HEADER_SIZE <= _receivedLen)
        {
            packetLength = System.BitConverter.ToUInt16(_received, parsed);
            ushort command = System.BitConverter.ToUInt16(_received, parsed + 2);

            // A declared length below the header size would never advance parsed, and one larger
            // than the whole buffer could never complete, so either one stops parsing instead of
            // spinning or waiting forever.
            if (packetLength < RankingProtocol.RANKING_HEADER_SIZE || _received.Length < packetLength)
            {
                throw new Exception(string.Format("invalid packet length, len:{0}, parsed:{1} receivedLen:{2}", 
                    packetLength, parsed, _receivedLen));
            }

            // A packet that is only partly received is left in place and finished on a later call
            // once the rest arrives.
            if (_receivedLen < packetLength + parsed)
            {
                break;
            }
            #region 공통 데이터 획득 (length, 프로토콜)
            // The body is everything after the 4-byte header (2-byte length plus 2-byte command).
            // For example, a packet length of 12 gives an 8-byte body.
            List<byte> bodyData = new List<byte>();
            for (int i = 4; i < packetLength; i++)
            {
                bodyData.Add(_received[parsed + i]);
            }
            #endregion

            // 패킷 분석 - [ 프로토콜 분류 ]
            RankingProtocol.Command protocol = (RankingProtocol.Command)command;
            switch (protocol)
            {
                case RankingProtocol.Command.FRS_SC_UPDATE_FRIEND_INFO: Recv_FRS_SC_UPDATE_FRIEND_INFO(bodyData.ToArray()); break;
                case RankingProtocol.Command.FRS_SC_RANK_FACEBOOK: Recv_FRS_SC_RANK_FACEBOOK(bodyData.ToArray()); break;
                case RankingProtocol.Command.FRS_SC_FRIEND_LIST: Recv_FRS_SC_FRIEND_LIST(bodyData.ToArray()); break;
                case RankingProtocol.Command.FRS_SC_CONNECT: Recv_FRS_SC_CONNECT(bodyData.ToArray()); break;
                // An unknown command is logged and skipped by its declared length, so the packets
                // after it still line up.
                default: Debug.LogError("Invalid ProtocolCommand"); break;
            }

            parsed += packetLength;
        }

        // Unparsed trailing bytes are moved to the front of the buffer so the next read appends
        // after them. For example, with 30 bytes received and 20 parsed, 10 bytes move to offset
        // 0.
        if (0 < parsed)
        {
            if (parsed == _receivedLen)
            {
                _receivedLen = 0;
            }
            else if (parsed < _receivedLen)
            {
                Buffer.BlockCopy(_received, parsed, _received, 0, _receivedLen - parsed);
                _receivedLen -= parsed;
            }
            else
            {
                throw new Exception(string.Format("invalid parsed length, parsed:{0} receivedLen:{1}", parsed, _receivedLen));
            }
        }
    }

    protected override void OnConnectFailed(SocketException ex)
    {
        if (ex != null)
        {
            Debug.LogError(ex.ToString());
            return;
        }
    }

    /// <summary>
    /// 발송할 프로토콜 패킷을 헤더와 조립합니다.
    /// </summary>
    /// <param name="command">발송할 프로토콜의 CMD</param>
    /// <param name="data">데이터 본체</param>
	public void SendPacket(RankingProtocol.Command command, byte[] data)
    {
        MemoryStream stream = new MemoryStream(MAX_PACKET);
        BinaryWriter bw = new BinaryWriter(stream);

        // The length field counts the header as well as the body, so a 16-byte body is sent with
        // length 20. It is cast to short, so a body must stay within the short range.
        RankingProtocol.WriteShort(bw, (short)(data.Length + RankingProtocol.RANKING_HEADER_SIZE));
        RankingProtocol.WriteShort(bw, (short)command);
        // Header and body go out as two sends. The receiver must rely on the length field, not on
        // send boundaries.
        Send(stream.ToArray());
        Send(data);
    }

    /// <summary>
    /// 랭킹 서버와 연결합니다.
    /// </summary>
    public void Send_FRS_CS_CONNECT()
    {
        MemoryStream stream = new MemoryStream(MAX_PACKET);
        BinaryWriter bw = new BinaryWriter(stream);

        // Fixed-width string fields of 56, 20, 10 and 32 bytes. Their order and widths make up the
        // connect body layout and must match the server.
        RankingProtocol.WriteString(bw, UnityEngine.iPhoneSettings.uniqueIdentifier, 56);
        RankingProtocol.WriteString(bw, "SHW-M110S", 20);
        RankingProtocol.WriteString(bw, "1.0.0", 10);
        RankingProtocol.WriteString(bw, "TEST", 32);

		SendPacket(RankingProtocol.Command.FRS_CS_CONNECT, stream.ToArray());
        Debug.Log("Send_FRS_CS_CONNECT");
    }

    /// <summary>
    /// [FriendRanking Server] FRS_CS_UPDATE_FRIEND_INFO
    /// </summary>
    public void Send_FRS_CS_UPDATE_FRIEND_INFO(List<long> addIDs, List<long> removeIDs)
    {
        // Each packet holds at most 100 entries, because the count is written as a single byte.
        // Adds and removes are split into separate packets.
        int maxSendCount = 100;
        // One reply comes for each packet, and the update is acknowledged by the last of them.
        _pendingUpdateCount = (addIDs.Count + maxSendCount - 1) / maxSendCount + (removeIDs.Count + maxSendCount - 1) / maxSendCount;
        // 1. Add
        for (int offset = 0; offset < addIDs.Count; offset += maxSendCount)
        {
            MemoryStream stream = new MemoryStream(MAX_PACKET);
            BinaryWriter bw = new BinaryWriter(stream);

            // { long unFBID, byte Count, { byte Mode, long FBID }};
            RankingProtocol.WriteLong(bw, RankingData._instance.fbMeID);

            int sendCount = addIDs.Count - offset;
            if (sendCount > maxSendCount)
                sendCount = maxSendCount;

            // Count byte followed by one (mode, id) pair per entry. Mode 0 means add and 1 means
            // remove.
            bw.Write((byte)sendCount);
            for (int i = 0; i < sendCount; i++)
            {
                bw.Write((byte)0);
                RankingProtocol.WriteLong(bw, addIDs[i + offset]);
            }
            Debug.Log(string.Format("Send_FRS_CS_UPDATE_FRIEND_INFO AddFriend fbID={0}, count={1}", RankingData._instance.fbMeID, sendCount));
            _mode = Mode.REQ_UPDATE_FRIEND_INFO;
			SendPacket(RankingProtocol.Command.FRS_CS_UPDATE_FRIEND_INFO, stream.ToArray());
        }

        // 2. Remove
        for (int offset = 0; offset < removeIDs.Count; offset += maxSendCount)
        {
            MemoryStream stream = new MemoryStream(MAX_PACKET);
            BinaryWriter bw = new BinaryWriter(stream);

            // { long unFBID, byte Count, { byte Mode, long FBID }};
            RankingProtocol.WriteLong(bw, RankingData._instance.fbMeID);

            // Send Count
            int sendCount = removeIDs.Count - offset;
            if (sendCount > maxSendCount)
                sendCount = maxSendCount;

            // Mode [1 : Remove]
            bw.Write((byte)sendCount);
            for (int i = 0; i < sendCount; i++)
            {
                bw.Write((byte)1);
                RankingProtocol.WriteLong(bw, removeIDs[i + offset]);
            }
            Debug.Log(string.Format("Send_FRS_CS_UPDATE_FRIEND_INFO RemoveFriend fbID={0}, count={1}", RankingData._instance.fbMeID, sendCount));
            _mode = Mode.REQ_UPDATE_FRIEND_INFO;
			SendPacket(RankingProtocol.Command.FRS_CS_UPDATE_FRIEND_INFO, stream.ToArray());
        }

        // If both lists were empty, no request was sent, so the state moves straight to the
        // acknowledged value and a caller waiting on it does not stall.
        if (_mode != Mode.REQ_UPDATE_FRIEND_INFO)
            _mode = Mode.ACK_UPDATE_FRIEND_INFO;
    }

    /// <summary>
    /// [FriendRanking Server] FRS_CS_RANK_FACEBOOK
    /// </summary>
    public void Send_FRS_CS_RANK_FACEBOOK()
    {
        MemoryStream stream = new MemoryStream(MAX_PACKET);
        BinaryWriter bw = new BinaryWriter(stream);
        RankingProtocol.WriteLong(bw, RankingData._instance.fbMeID);

        // Only the last saved score is sent, with 0 if none is stored. The three zero ints after
        // it fill the rest of the fixed request body.
        int score = PlayerPrefs.GetInt("BlitzMode/LastScore", 0);
        //// { long unFBID, int nScore };
        RankingProtocol.WriteInt(bw, score);
        RankingProtocol.WriteInt(bw, 0);
        RankingProtocol.WriteInt(bw, 0);
        RankingProtocol.WriteInt(bw, 0);
        
        
        // The mode is set before sending, so a reply that arrives first is not overwritten.
        _mode = Mode.REQ_RANK_FACEBOOK;
        SendPacket(RankingProtocol.Command.FRS_CS_RANK_FACEBOOK, stream.ToArray());
        Debug.Log(string.Format("Send_FRS_CS_RANK_FACEBOOK fbID={0}, score={1}", RankingData._instance.fbMeID, score));
    }

    /// <summary>
    /// [FriendRanking Server] FRS_CS_FRIEND_LIST
    /// </summary>
    public void Send_FRS_CS_FRIEND_LIST()
    {
        MemoryStream stream = new MemoryStream(MAX_PACKET);
        BinaryWriter bw = new BinaryWriter(stream);
        RankingProtocol.WriteLong(bw, RankingData._instance.fbMeID);

        _mode = Mode.REQ_FRIEND_LIST;
		SendPacket(RankingProtocol.Command.FRS_CS_FRIEND_LIST, stream.ToArray());
        Debug.Log(string.Format("Send_FRS_CS_FRIEND_LIST fbID={0}", RankingData._instance.fbMeID));
    }

    /// <summary>
    /// [FriendRanking Server] FRS_SC_CONNECT 
    /// </summary>
    /// <param name="data"></param>
    public void Recv_FRS_SC_CONNECT(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        BinaryReader br = new BinaryReader(stream);

        // The ack value is logged only. The mode becomes connected whatever the server answered.
        sbyte ack = br.ReadSByte();
        Debug.Log(string.Format("Recv_FRS_SC_CONNECT ack={0}",ack.ToString()));

        // 접속 완료
        _mode = Mode.CONNECTED;
    }

    /// <summary>
    /// [FriendRanking Server] FRS_SC_UPDATE_FRIEND_INFO
    /// </summary>
    public void Recv_FRS_SC_UPDATE_FRIEND_INFO(byte[] data)
    {
        // 응답 처리
        // The reply to the update's last packet acknowledges it.
        if (--_pendingUpdateCount <= 0)
            _mode = Mode.ACK_UPDATE_FRIEND_INFO;
    }

    /// <summary>
    /// [FriendRanking Server] FRS_SC_RANK_FACEBOOK
    /// </summary>
    public void Recv_FRS_SC_RANK_FACEBOOK(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        BinaryReader br = new BinaryReader(stream);

        // { char cAck, int nMyRank, int nMyScore, short nUserCount, { short nRank, long unFBID, int nScore }, { int nRefreshTime, int nMyWeekRank, int nMyWeekScore }, int nSeason } 
        sbyte ack = br.ReadSByte();         // ACK [1:Success]
        int myRank = RankingProtocol.ReadInt(br);         // 성공했을 경우 유저 자신의 랭킹
        int myScore = RankingProtocol.ReadInt(br);
        short userCount = RankingProtocol.ReadShort(br);

        Debug.Log(string.Format("Recv_FRS_SC_RANK_FACEBOOK ack={0}, myRank={1}, myScore={2}, userCount={3}",
            ack.ToString(), myRank.ToString(), myScore.ToString(), userCount.ToString()));

        List<RankingData.FacebookScoreInfo> rankingDatas = new List<RankingData.FacebookScoreInfo>();
        for (int i = 0; i < userCount; i++)
        {
            short rank = RankingProtocol.ReadShort(br);    // 해당 유저의 랭킹
            long facebookId = RankingProtocol.ReadLong(br);  // 해당 유저의 아이디
            int score = RankingProtocol.ReadInt(br);       // 해당 유저의 점수
            RankingData.FacebookScoreInfo scoreInfo = new RankingData.FacebookScoreInfo();
            scoreInfo._rank = rank;
            scoreInfo._facebookId = facebookId;
            scoreInfo._score = score;
            rankingDatas.Add(scoreInfo);
        }

        // Week rank and score are read to consume the body but are not stored.
        int refreshTime = RankingProtocol.ReadInt(br);     // 랭킹 갱신 시간 (1970년 1월 1일 0시 기준으로 초단위) 
        int myWeekRank = RankingProtocol.ReadInt(br);
        int myWeekScore = RankingProtocol.ReadInt(br);     
        // The whole stored list is replaced, not merged.
        RankingData._instance._facebookScoreInfos = rankingDatas;
        RankingData._instance.SetRankRefreshTime(refreshTime);

        // 얻어온 정보 수집
        _mode = Mode.ACK_RANK_FACEBOOK;
    }

    /// <summary>
    /// [FriendRanking Server] FRS_SC_FRIEND_LIST
    /// </summary>
    public void Recv_FRS_SC_FRIEND_LIST(byte[] data)
    {
        MemoryStream stream = new MemoryStream(data);
        BinaryReader br = new BinaryReader(stream);

        sbyte ack = br.ReadSByte();      // 응답
        // A negative count from the server skips the loop and stores an empty list.
        short userCount = RankingProtocol.ReadShort(br);   // 친구 숫자

        Debug.Log(string.Format("Recv_FRS_SC_FRIEND_LIST ack={0}, userCount={1}", ack.ToString(), userCount.ToString()));
        List<long> rsFrindIDs = new List<long>();
        for (int i = 0; i < userCount; i++)
        {
            long unFBID = RankingProtocol.ReadLong(br);    // 친구 ID

            rsFrindIDs.Add(unFBID);
        }

        RankingData._instance.SetRsFrindIDs(rsFrindIDs);

        // 얻어온 정보 수집
        _mode = Mode.ACK_FRIEND_LIST;
    }
}
