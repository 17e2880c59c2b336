/*
 * Keeps the client's TCP session with the game server and a local mirror of the player's account.
 * Frames from SendFrame are batched and flushed in LateUpdate, while ForceSendFrame sends at once
 * on a worker thread. Both write gzip-compressed JSON behind a 4-byte length, and id-tagged
 * batches wait in notDeliverPakcets_sentBuffer until a DELIVER arrives. Update reassembles
 * incoming packets, parses them on chained worker threads and queues handlers through UnityAction,
 * which ActionProcessUpdate runs on the main thread. status tracks the session and realStatus the
 * socket. currentConSign, replaced on each connect attempt and on disconnects, retires stale
 * connect and keep-alive threads.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TankToTank;
using Unity.IO.Compression;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameNetwork : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key for the stored login token; the literal "NO_TOKEN" is used as the default
    /// when reading it, so that string stands for "no token stored" both here and in the LOGIN
    /// frame.
    /// </summary>
    const string KEY_TOKEN ="TOKEN";
    /// <summary>
    /// While set, LoopSendKeepAlive does not end a paused session after its pause limit; Hold sets
    /// it and ReleaseHold clears it, and returning from pause always releases it.
    /// </summary>
    static bool isHold = false;
    /// <summary>
    /// Port and address family used by ConnectToServer; an IPv6 socket is only created when ipV6 is
    /// true and the OS also reports IPv6 support.
    /// </summary>
    public int port = 80;
    public bool ipV6 = true;

    /// <summary>
    /// status is the session the game sees and only changes on a fresh connect, login or
    /// FullDisconnect; realStatus is the socket itself and drops to Disconnected on any
    /// socket-level loss. Update uses status Connected with a down realStatus as the signal to
    /// reconnect and resume with CONSUME.
    /// </summary>
    public ConnectionStatus status = ConnectionStatus.Disconnected;
    public ConnectionStatus realStatus = ConnectionStatus.Disconnected;

    /// <summary>
    /// Set in both Awake and Start; most static helpers below read it without checking hasInstance
    /// first.
    /// </summary>
    public static GameNetwork instance { get; private set; }
     public string address;
    public string fileAddress;
    public string connectionId;
    public static bool hasInstance { get; private set; }
    public bool isLogin = false;
    public long id;
    public string uniqId;
    public Dictionary<string, OnlinePrefs> _OnlinePrefs = new Dictionary<string, OnlinePrefs>();
    public Dictionary<string, OnlineTimer> _OnlineTimers = new Dictionary<string, OnlineTimer>();
    public List<OnlineLeague> _leagues = new List<OnlineLeague>();
    public List<Challenge> _challenges = new List<Challenge>();
    public List<Message> messages = new List<Message>();
    public List<LeaderboardLeague> _leaderboardLeagues = new List<LeaderboardLeague>();
    public GameStaticDataStruct staticData;
    public string inviteLink { get; private set; }
    public string voiceLink { get; private set; }
    /// <summary>
    /// Outgoing group frames that were sent with an id and not yet acknowledged, keyed by that id.
    /// DELIVER removes an entry, OnConsume resends what is left after a resumed connection, and a
    /// fresh connect clears it. It is locked wherever worker threads touch it.
    /// </summary>
    public Dictionary<int, GroupFrame> notDeliverPakcets_sentBuffer = new Dictionary<int, GroupFrame>();
    /// <summary>
    /// Ids of received group frames already dispatched, used to drop repeats the server resends
    /// after a lost acknowledgement. Id -1 and id -2 are never stored; the table is cleared only on
    /// a fresh connect, not on a resume.
    /// </summary>
    Dictionary<int, bool> handledPacketIds = new Dictionary<int, bool>();


    /// <summary>
    /// Token for the current connection attempt. Threads capture it at start and compare it before
    /// acting, so replacing it makes every older connect, keep-alive and connected callback do
    /// nothing.
    /// </summary>
    object currentConSign;


    /// <summary>
    /// Both tables are filled from the RemoteParams of the login packet and stay null until that
    /// parse has run.
    /// </summary>
    Dictionary<string, LineValue> remoteLineValues;
    Dictionary<string, string> remoteKeyValue;

    /// <summary>
    /// Mirrors the last OnApplicationPause state; read by the keep-alive thread to decide whether
    /// the pause limit applies.
    /// </summary>
    bool pause;




    private List<ShopItem> shopItems = new List<ShopItem>();

    /// <summary>
    /// True once any token other than the sentinel default has been saved.
    /// </summary>
    public static bool IsExistLoginToken
    {
        get
        {
            return PlayerPrefs.GetString(KEY_TOKEN, "NO_TOKEN") != "NO_TOKEN";
        }
    }

    public SInt level = new SInt();
    SInt cup = new SInt();
    SInt deltaChange = new SInt();

    SLong onlineCoins = new SLong();
    SLong borrowCoins = new SLong();
    SLong onlineGems = new SLong();

    SInt experience = new SInt();
    SInt outwardsLevel = new SInt();
    SInt defenceLevel = new SInt();


    string firebaseId = string.Empty;


    public List<long> requestFriends = new List<long>();
    public List<long> friendList = new List<long>();
    public string nickname { get; private set; }
    public string email { get; private set; }
    public string countryCode { get; set; }
    public string avatar { get; private set; }

    /// <summary>
    /// Armor level is not kept in its own field but stored in the online prefs under "ARMOR", so
    /// every assignment that changes it also queues a PREFS_UPDATE frame; reads default to 0 when
    /// the key is absent.
    /// </summary>
    int armorLevel
    {
        get
        {
            return GetOnlinePrefsInteger("ARMOR", 0);
        }
        set
        {
            SetOnlinePrefsInteger("ARMOR", value);
        }
    }

    public float turnTime { get; private set; }

    /// <summary>
    /// Sent immediately with a packet id, so the frame stays in the undelivered buffer until the
    /// server acknowledges it.
    /// </summary>
    public static void SetModStatus(string status)
    {
        DataFrame dFrame = new DataFrame();
        dFrame.packetType = "ACTION";
        dFrame.body = "SET_MOD";
        dFrame.SetValue("status", status);
        ForceSendFrame(dFrame,true);
    }


    /// <summary>
    /// Exponential average: each frame moves it 5% of the way toward the instant rate, so from 0
    /// one 60 fps frame gives 3.
    /// </summary>
    float smoothedFps = 0;
    DateTime lastLoginDateTime { get; set; }
    DateTime loginDateTime { get; set; }
    bool isOneSignalAvalibale=false;
    /// <summary>
    /// Parsed from the login packet's LoginTimestamp with TimeSpan.Parse.
    /// </summary>
    TimeSpan loginTimestamp;


    /// <summary>
    /// Unscaled seconds accumulated by Update while this object runs; it is static, so it survives
    /// reloading the instance.
    /// </summary>
    public static double timer;


    static string appVersion;

    /// <summary>
    /// _networkLatency is the raw estimate in milliseconds set from keep-alive replies;
    /// networkLatency is a smoothed copy. GetNetworkLatency reports the raw one.
    /// </summary>
    float _networkLatency { get; set; }
    float networkLatency { get; set; }



    const int receivedBufferSize = 4096;



    /// <summary>
    /// True from the moment a complete packet is handed to a parse thread until that thread
    /// finishes; Update skips reading the stream while it is set, which keeps parsing ahead of
    /// further reads.
    /// </summary>
    bool readingWait = false;
    /// <summary>
    /// The most recently started parse thread; each new one joins it first, which chains them in
    /// arrival order.
    /// </summary>
    Thread parseThread;
    static bool isEditor { get; set; }
    public static float lastVersion { get; private set; }



    /// <summary>
    /// Resets the connection flags so a new instance never starts out marked as logged in, and
    /// caches the app version for the handshake sent in ConnectToServer.
    /// </summary>
    void Awake()
    {
        isEditor = false;
        instance = this;
        hasInstance = true;
        isLogin = false;
        status = ConnectionStatus.Disconnected;
        realStatus = ConnectionStatus.Disconnected;
        appVersion = Application.version;
    }

    private void OnDestroy()
    {
        hasInstance = false;
    }

    static bool canNotConnectToServerFlag = false;

    /// <summary>
    /// staticData is taken from GameStaticData here, so it is not available to code running in
    /// Awake.
    /// </summary>
    private void Start()
    {
        staticData = GameStaticData.data;

        instance = this;
        hasInstance = true;
    }
    public static bool Exist()
    {
        return hasInstance;
    }

    /// <summary>
    /// Seconds since the last byte arrived, since the last keep-alive reply, since the connect
    /// began and since the socket stopped being Connected; all feed the timeouts in Update.
    /// </summary>
    float lastRecivedDataTimer = 0;
    float lastKeepAliveTimer = 0;
    float connectingTimer = 0;
    float disconnectTimer = 0;

    /// <summary>
    /// Runs once per frame on the main thread: drains queued main-thread actions, updates the
    /// latency estimate, reads and reassembles packets, enforces the silence timeouts and starts a
    /// resume connection when the session is up but the socket is not.
    /// </summary>
    void Update()
    {
        smoothedFps = Mathf.Lerp(smoothedFps, 1f / Time.deltaTime, 0.05f);
        ActionProcessUpdate();

        // Smoothing factor is a quarter of the frame time, so at 60 fps the shown latency moves
        // about 0.4% of the way per frame.
        networkLatency = Mathf.Lerp(networkLatency, _networkLatency, Time.deltaTime * 0.25f);
  

        // Keep-alives go out every 4 s; once more than 4 s have passed without a reply, the raw
        // latency grows by the elapsed milliseconds each frame, so a late reply shows up as rising
        // latency before it arrives.
        if (status == ConnectionStatus.ConnectedWaitForData || status == ConnectionStatus.Connected)
        {
            if (lastKeepAliveTimer - 4 > 0)
            {
                _networkLatency += Time.unscaledDeltaTime * 1000;
            }
        }

        bool hasData;
        // DataAvailable can throw once the stream has been closed; that case is treated as no data
        // rather than as an error.
        try
        {
            hasData = realStatus != ConnectionStatus.Disconnected && networkStream != null && networkStream.DataAvailable;
        }
        catch
        {
            hasData = false;
        }

        if (realStatus!=ConnectionStatus.Disconnected)
        {
            if (hasData)
            {
                if (!readingWait)
                {
                    try
                    {
                        int bytes = 0;

                        // Reads at most receivedBufferSize bytes; one read may hold part of a
                        // packet, several packets, or a header split across reads, which the
                        // byte-by-byte state machine below handles.
                        bytes = networkStream.Read(receivedBuffer, 0, receivedBuffer.Length);
                        receivedBytes += bytes;
                        if (bytes > 0)
                        {
                            lastRecivedDataTimer = 0;
                            // headerCounter 0 to 3 collects the four length bytes; after the
                            // fourth it becomes 4 and later bytes go to the payload until
                            // payloadLength of them have arrived, then it returns to 0 for the
                            // next header.
                            for (int i = 0; i < bytes; ++i)
                            {
                                byte b = receivedBuffer[i];
                                if (headerCounter > 3)
                                {
                                    // Payload bytes accumulate across reads, so a packet larger
                                    // than one buffer is rebuilt over several frames.
                                    payloadBytesMaker.Add(b);
                                    
                                    payloadCounter++;
                                    // Example: a header giving 300 followed by a 4096-byte read
                                    // completes the packet at the 300th payload byte; the
                                    // remaining bytes in the buffer start the next header.
                                    if (payloadCounter >= payloadLength)
                                    {
                                        // The bytes are copied out and the builder cleared before
                                        // the thread starts, so the worker owns its own array
                                        // while reading continues.
                                        byte[] receivedFormat = payloadBytesMaker.ToArray();
                                        payloadBytesMaker.Clear();
                                        readingWait = true;
                                        Thread previousParse = parseThread;
                                        (parseThread = new Thread(new ThreadStart(() =>
                                        {
                                            try
                                            {
                                                // One read can complete two packets: each thread waits for the one before,
                                                // so packets are handled one at a time and in the order they came.
                                                if (previousParse != null)
                                                    previousParse.Join();
                                                // Payload is gzip-compressed UTF-8 JSON, the same
                                                // format Compress and ForceSentGroupFrameMainThread
                                                // produce for outgoing frames.
                                                GroupFrame groupFrame = GroupFrame.Parse(Encoding.UTF8.GetString(Decompress(receivedFormat)));
                                                // Every group with an id other than -1 is
                                                // acknowledged, including repeats, so the server can
                                                // stop resending; the acknowledgement is sent
                                                // without an id of its own so it is never tracked
                                                // for redelivery.
                                                if (groupFrame.id != -1)
                                                {                                                 
                                                    DataFrame deliverRequest = new DataFrame();
                                                    deliverRequest.packetType = "DELIVER";
                                                    deliverRequest.SetValue("packetId", groupFrame.id);
                                                    ForceSendFrame(deliverRequest, false);
                                                }

                                                // Id -2 is dispatched every time and never recorded;
                                                // -1 is also never recorded, so it is dispatched on
                                                // every arrival; any other id is dispatched only the
                                                // first time it is seen.
                                                if (groupFrame.id == -2 || !handledPacketIds.ContainsKey(groupFrame.id))
                                                {
                                                    if (groupFrame.id!=-1 && groupFrame.id!=-2)
                                                        handledPacketIds.Add(groupFrame.id, true);
                                                   
                                                    foreach (DataFrame recivedDFrame in groupFrame.GetFrames())
                                                    {
                                                        // Stamped on the worker thread when parsed, before
                                                        // the handler is queued, so it marks parse time
                                                        // rather than handling time.
                                                        recivedDFrame.receivedTime = System.DateTime.Now;
                                                        // Replies to MakeRequest calls go to
                                                        // MakeRequest.AddResponse; everything else goes
                                                        // through onReceviedPacket. Both run later on the
                                                        // main thread, in the order queued.
                                                        if (recivedDFrame.packetType.Equals("ResponseRequest"))
                                                        {
                                                            UnityAction(delegate
                                                            {
                                                                MakeRequest.AddResponse(recivedDFrame);
                                                            });

                                                        }
                                                        else
                                                        {
                                                            UnityAction(delegate
                                                            {
                                                                onReceviedPacket(recivedDFrame);
                                                            });
                                                        }

                                                    }
                                                }
                                               
                                            }
                                            catch (System.Exception e)
                                            {
                                                // Parse failures are forwarded to the main thread,
                                                // where OnErrorException may drop the socket
                                                // depending on the session state.
                                                UnityAction(delegate
                                                {
                                                    OnErrorException(e);
                                                });

                                            }
                                            finally
                                            {
                                                // Cleared even on failure so Update resumes reading
                                                // the stream.
                                                readingWait = false;
                                            }
                                        }))
                                        {
                                            Priority = System.Threading.ThreadPriority.Highest
                                        }).Start();

                                        // Returns the state machine to header reading for the next
                                        // packet in the same buffer.
                                        headerCounter = 0;
                                    }
                                }
                                else
                                {
                                    if (headerCounter <= 3)
                                    {
                                        headerBytes[headerCounter] = b;
                                        if (headerCounter == 3)
                                        {
                                            // BitConverter reads the four bytes in the machine's
                                            // byte order, the same order used when writing lengths
                                            // in ForceSentGroupFrameMainThread; for example bytes
                                            // 44 1 0 0 read as 300 on a little-endian device.
                                            payloadLength = System.BitConverter.ToUInt32(headerBytes, 0);

                                            // A zero length is a keep-alive reply: it carries no
                                            // payload and is used only to measure latency.
                                            if (payloadLength == 0)
                                            {
                                                headerCounter = 0;

                                                // The send loop waits 4 s between keep-alives, so
                                                // anything beyond 4 s is counted as round-trip delay
                                                // and doubled. Example: a reply when
                                                // lastKeepAliveTimer is 4.05 gives 0.05 × 1000 × 2 =
                                                // 100 ms; a reply before 4 s gives 0.
                                                _networkLatency = Mathf.Max(0,lastKeepAliveTimer-4)*1000*2;
                                                networkLatency = Mathf.Lerp(networkLatency, _networkLatency,0.9f);

                                                // Restarts the reply clock so the 4 s growth check
                                                // in Update measures time since this reply.
                                                lastKeepAliveTimer = 0;

                                                // Skips the increment below, so the next byte is
                                                // read as the first byte of a new header.
                                                continue;
                                            }                                         
                                            // Reached only for a non-zero length; payload counting
                                            // restarts before headerCounter moves to 4.
                                            payloadCounter = 0;
                                        }
                                        headerCounter++;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A read of zero bytes means the peer closed the connection;
                            // Disconnect drops only the socket state and leaves status, so a
                            // logged-in session is resumed by the reconnect check further down.
                            Disconnect(OnDisconnectType.UnKnown);
                        }

                    }
                    catch (System.Exception e)
                    {
                        UnityAction(delegate
                        {
                            OnErrorException(e);
                        });
                    }
                }
            }
        }


        // Silence timers run only while a session exists; frames longer than 2 s, as after a pause
        // or a long load, are left out so a single stall does not trip the timeouts.
        if (status != ConnectionStatus.Disconnected)
        {
            float dTime = Time.unscaledDeltaTime;
            if (dTime < 2)
            {
                lastRecivedDataTimer += dTime;
                lastKeepAliveTimer += dTime;
            }

            // A logged-in session tolerates 60 s of silence or socket loss before being ended;
            // before login the limit is 17 s.
            if (isLogin)
            {
                if (lastRecivedDataTimer > 60 || disconnectTimer > 60)
                {
                    FullDisconnect(OnDisconnectType.LowNetwork);
                }
            }
            else
            {
                if (lastRecivedDataTimer > 17 || disconnectTimer > 17)
                {
                    FullDisconnect(OnDisconnectType.LowNetwork);
                }

            }

            // After 16 s without data on a live socket only the socket is dropped, which leaves
            // the session for the resume logic below.
            if (realStatus == ConnectionStatus.ConnectedWaitForData || realStatus == ConnectionStatus.Connected)
            {
                if (lastRecivedDataTimer > 16)
                {
                    Disconnect(OnDisconnectType.LowNetwork);
                }
            }
           

        }

        if (status == ConnectionStatus.Connecting)
        {
            connectingTimer += Time.deltaTime;           
        }
        // Counts time the session is up while the socket is not fully Connected; it feeds the
        // timeouts above and IsLowNetwork, and is reset on login, on consume and on a fresh
        // connect.
        if (status != ConnectionStatus.Disconnected&& realStatus != ConnectionStatus.Connected)
        {
            disconnectTimer += Time.deltaTime;
        }

        // Resume path: while the session is Connected but the socket is down or still connecting,
        // one resume attempt is started and the empty TryToConsumeFlag is invoked 5 s later purely
        // as a timer, so the next attempt waits until that invoke has run.
        if (status == ConnectionStatus.Connected)
        {
            if (realStatus == ConnectionStatus.Disconnected || realStatus == ConnectionStatus.Connecting)
            {
                if (!IsInvoking("TryToConsumeFlag"))
                {
                    ConnectToServer(true, true);
                    Invoke("TryToConsumeFlag", 5f);
                }
            }
            else
            {
                // Once the socket is up again, or the session is no longer Connected, the pending
                // timer is cancelled so the next loss can retry at once.
                if (IsInvoking("TryToConsumeFlag"))
                    CancelInvoke("TryToConsumeFlag");
            }
        }
        else
        {
            if (IsInvoking("TryToConsumeFlag"))
                CancelInvoke("TryToConsumeFlag");
        }

        timer += Time.unscaledDeltaTime;
    }

    /// <summary>
    /// Returns a copy of the timer values taken under a lock, so callers can iterate while timers
    /// change.
    /// </summary>
    public static List<OnlineTimer> GetAllTimers()
    {
        lock (instance)
            return instance._OnlineTimers.Values.ToList();
    }
    /// <summary>
    /// Saving a new token ends the current session with ChangeAccount; the next connection sends
    /// this token in its LOGIN frame.
    /// </summary>
    public static void SetLoginToken(string token)
    {
        PlayerPrefs.SetString(KEY_TOKEN, token);
        PlayerPrefs.Save();
        FullDisconnect(OnDisconnectType.ChangeAccount);
    }
    public static bool IsLogin()
    {
        if (!hasInstance)
            return false;
        return instance.isLogin;
    }


    /// <summary>
    /// True when the armor the player has is below what ShareResource gives for the current level.
    /// </summary>
    public static bool ArmorUpdateAvalable()
    {
        int myArmor = GetArmor();
        int armorByLevel = ShareResource.LevelToArmor(GetLevel());

        if (myArmor < armorByLevel)
        {
            return true;
        }
        return false;
    }

    public static bool DefenceUpgradeAvlable()
    {
        return ShareResource.DefenceUpgradeAvalable();
    }

    /// <summary>
    /// Flushes the batch built by SendFrame at most once per frame and only while the socket is at
    /// least waiting for data. The batch is swapped for a new one before sending, so frames added
    /// afterwards go into the next flush. While disconnected, frames keep piling up; a fresh
    /// connect clears them.
    /// </summary>
    void LateUpdate()
    {
        if (realStatus == ConnectionStatus.ConnectedWaitForData || realStatus == ConnectionStatus.Connected)
        {
            {
                if (sendGroupFrame.Count()>0)
                {
                    var pendingFrames = sendGroupFrame;
                    sendGroupFrame = new GroupFrame();
                    ForceSentGroupFrame(pendingFrames);
                }
            }

        }
    }

    /// <summary>
    /// Eight seconds of silence or socket loss counts as a weak connection, well below the
    /// disconnect limits in Update.
    /// </summary>
    public static bool IsLowNetwork()
    {
        return instance.lastRecivedDataTimer > 8 || instance.disconnectTimer > 8;
    }



    /// <summary>
    /// Returns the raw, unsmoothed estimate truncated to whole milliseconds, or 0 when there is no
    /// instance.
    /// </summary>
    public static int GetNetworkLatency()
    {
        if (hasInstance)
        {
            return (int)instance._networkLatency;
        }
        return 0;
    }

    /// <summary>
    /// Gives the frame a new Guid and adds it to the pending batch, which LateUpdate sends with a
    /// packet id; with no instance the frame is only logged and dropped.
    /// </summary>
    public static void SendFrame(DataFrame dFrame)
    {
        if (hasInstance)
        {
           
            Log("SendFrame "  );

            dFrame.id = Guid.NewGuid();
            instance.sendGroupFrame.AddFrame(dFrame);

        }
        else
        {
            Log("SendFrame : Can not send frame : hasInstance = false");
        }
        
    }
    /// <summary>
    /// Outgoing group ids come from an interlocked increment, so parallel sender threads never
    /// share one; the first id is 1, which keeps them clear of -1 and -2.
    /// </summary>
    static int packetId = 0;
    /// <summary>
    /// Serialises stream writes so the length prefix and payload of one packet are never
    /// interleaved with another thread's.
    /// </summary>
    static readonly object sendLock = new object();


    /// <summary>
    /// Sends a single frame at once on a worker thread instead of waiting for the next batch; with
    /// setId false the group gets no id, so it is not held for redelivery.
    /// </summary>
    public static void ForceSendFrame(DataFrame dFrame, bool setId = true)
    {
        if (hasInstance)
        {
            ForceSentGroupFrame(new GroupFrame(dFrame), setId);
        }
    }

    /// <summary>
    /// Writes one packet: a 4-byte length followed by the payload. Example: a 25-byte payload
    /// becomes 29 bytes on the wire. Write errors are reported to the main thread instead of being
    /// thrown.
    /// </summary>
    public static void ForceSentGroupFrameMainThread(byte[]payload,bool flush = false)
    {
        try
        {
            List<byte> sentBytes = new List<byte>();
            sentBytes.AddRange(System.BitConverter.GetBytes((uint)payload.Length));
            sentBytes.AddRange(payload);
            byte[] bytes = sentBytes.ToArray();

            lock (sendLock)
            {
                instance.networkStream.Write(bytes, 0, bytes.Length);
                if (flush)
                    instance.networkStream.Flush();
            }
            instance.sentBytes += bytes.Length;
        }
        catch (System.Exception e)
        {
            UnityAction(delegate
            {
                instance.OnErrorException(e);
            });
        }
    }
    /// <summary>
    /// Same steps as ForceSentGroupFrame, but run on the calling thread, with an option to flush
    /// the stream after the write.
    /// </summary>
    public static void ForceSentGroupFrameMainThread(GroupFrame groupFrame, bool setId = true, bool flush = false)
    {
        try
        {
            if (setId)
            {
                // The id is set before serialising, so the JSON sent and the copy kept for
                // redelivery carry the same id.
                groupFrame.id = Interlocked.Increment(ref packetId);
                lock (instance.notDeliverPakcets_sentBuffer)
                {
                    instance.notDeliverPakcets_sentBuffer.Add(groupFrame.id, groupFrame);
                }
            }

            string jsonStr = groupFrame.ToJson().ToString();
            
           byte[] payload = Compress(Encoding.UTF8.GetBytes(jsonStr));
            ForceSentGroupFrameMainThread(payload, flush);

        }
        catch (System.Exception e)
        {
            UnityAction(delegate
            {
                instance.OnErrorException(e);
            });
        }
    }

    /// <summary>
    /// Runs on a new thread, so a send never blocks the caller; the id is assigned and the group
    /// recorded as undelivered before it is serialised and written.
    /// </summary>
    public static void ForceSentGroupFrame(GroupFrame groupFrame, bool setId = true)
    {
        ThreadAction(delegate
        {
            try
            {
                if (setId)
                {
                    groupFrame.id = Interlocked.Increment(ref packetId);
                    lock (instance.notDeliverPakcets_sentBuffer)
                    {
                        instance.notDeliverPakcets_sentBuffer.Add(groupFrame.id, groupFrame);
                    }
                }

                string jsonStr = groupFrame.ToJson().ToString();
                byte[] payload = Compress(Encoding.UTF8.GetBytes(jsonStr));
                ForceSentGroupFrameMainThread(payload, false);

            }
            catch (System.Exception e)
            {
                UnityAction(delegate
                {
                    instance.OnErrorException(e);
                });
            }
        });
    }
    /// <summary>
    /// Runs on the main thread after the TCP connect and handshake. A callback from a superseded
    /// attempt is ignored. A fresh connect moves the session to ConnectedWaitForData and logs in; a
    /// resume leaves status as it is and asks the server to resume the session by its connectionId.
    /// </summary>
    void onConnectedToServer(object conSign, bool consume)
    {
        if (conSign != currentConSign)
            return;

        if (!consume)
            status = ConnectionStatus.ConnectedWaitForData;

        realStatus = ConnectionStatus.ConnectedWaitForData;

        // CONSUME is sent immediately and without an id; the server's CONSUME reply leads to
        // OnConsume, which resends what was never acknowledged.
        if (consume)
        {
            DataFrame loginDFrame = new DataFrame();
            loginDFrame.packetType = "ACTION";
            loginDFrame.body = "CONSUME";
            loginDFrame.SetValue("connectionId", connectionId);
            ForceSendFrame(loginDFrame, false);
        }
        else
        {
            // LOGIN goes through the batch, so it leaves in the next LateUpdate, which now passes
            // because realStatus is ConnectedWaitForData.
            DataFrame loginDFrame = new DataFrame();
            loginDFrame.packetType = "ACTION";
            loginDFrame.body = "LOGIN";

            // Sends the stored token, or the "NO_TOKEN" default when none is saved.
            loginDFrame.SetValue("loginToken", PlayerPrefs.GetString(KEY_TOKEN, "NO_TOKEN"));
            loginDFrame.SetValue("deviceModel", SystemInfo.deviceModel);
          
            loginDFrame.SetValue("deviceName", SystemInfo.deviceName);
            loginDFrame.SetValue("platform", GetPlatformName());
            loginDFrame.SetValue("Socket.OSSupportsIPv6", Socket.OSSupportsIPv6);
            loginDFrame.SetValue("deviceUniqueIdentifier", SystemInfo.deviceUniqueIdentifier);
            loginDFrame.SetValue("version",Application.version);
            loginDFrame.SetValue("unityVersion", Application.unityVersion);
            loginDFrame.SetValue("systemLanguage", (int)Application.systemLanguage);
            loginDFrame.SetValue("buildGUID", Application.buildGUID);
            // Linked Google and Game Center data are included only when no token is stored, so the
            // server can find the account by them.
            if (!IsExistLoginToken)
            {

                
                loginDFrame.SetValue("googleAccount.exist", GoogleAccout.exist);
                if (GoogleAccout.exist)
                {
                    loginDFrame.SetValue("googleAccount.data", GoogleAccout.ToObject().ToString());
                }
                loginDFrame.SetValue("gameCenterAccount.exist", GameCenterAccount.exist);
                if (GameCenterAccount.exist)
                {
                    loginDFrame.SetValue("gameCenterAccount.data", GameCenterAccount.ToObject().ToString());
                }
            }



            SendFrame(loginDFrame);
        }

    }

    /// <summary>
    /// Maps the running platform to the name sent at login; platforms not listed, including other
    /// editors, report "None".
    /// </summary>
    public static string GetPlatformName()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android: return "Android";
            case RuntimePlatform.IPhonePlayer: return "Ios";
            case RuntimePlatform.WindowsEditor: return "Pc";
            case RuntimePlatform.WindowsPlayer: return "Pc";
            default: return "None";
        }
    }
    /// <summary>
    /// Fetches the URL given in the login packet and forwards the raw response as an IP_INFO frame;
    /// "NONE" skips the fetch. The coroutine yields each frame until the request is done. The text
    /// is parsed as JSON before sending, so a reply that is not JSON throws inside the coroutine
    /// and nothing is sent.
    /// </summary>
    IEnumerator SendIpInfo(string url)
    {
        if (url != "NONE")
        {
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return true;
            }
            Debug.Log("SendIpInfo");

            if (String.IsNullOrEmpty(www.error))
            {
               DataFrame frame = new DataFrame();
                frame.packetType = "ACTION";
                frame.body = "IP_INFO";
                frame.SetValue("data", www.text);

                JObject ob = JObject.Parse(www.text);
                SendFrame(frame);
            }
        }
    }

    /// <summary>
    /// Main-thread dispatcher for every received frame other than request replies, keyed first on
    /// packetType and then on body; unknown types and bodies are ignored.
    /// </summary>
    void onReceviedPacket(DataFrame packet)
    {
        switch (packet.packetType)
        {
            case "DELIVER":
                // The acknowledged group is dropped from the undelivered buffer, so it is not
                // resent on the next resume.
                int deliveredPacketId = packet.GetInt("packetId");
                lock (notDeliverPakcets_sentBuffer)
                {
                    notDeliverPakcets_sentBuffer.Remove(deliveredPacketId);
                }
                break;
            case "ACTION":
                switch (packet.body)
                {
                    case "LOGED_IN":
                        OnLoginToServer(packet);
                        break;
                    case "CONSUME":
                        // The server's reply to a resume request; the new connectionId is saved
                        // for the next resume before pending frames are resent.
                        instance.connectionId = packet.GetString("connectionId");
                        OnConsume();
                        break;
                    case "DISCONNECT":
                        FullDisconnect(OnDisconnectType.UnKnown);
                        break;
                    case "ON_SERVER_ERROR":
                        // Only a missing account and a general server error end the session; every
                        // code, including those two, is then passed to GameEventHandler.
                        ServerErrorType errorCode = (ServerErrorType)packet.GetInt("errorCode");
                        Debug.Log("ON_SERVER_ERROR : " + errorCode.ToString());
                        switch (errorCode)
                        {
                            case ServerErrorType.NotfoundAccount:
                                FullDisconnect(OnDisconnectType.NotFoundAccount);
                                break;
                            case ServerErrorType.ServerError:
                                FullDisconnect(OnDisconnectType.ServerError);
                                break;
                        }


                        GameEventHandler.OnServerError(errorCode);
                        break;
              

                    case "MATCH_REQUEST_ACCEPTED":
                        GameEventHandler.OnMatchRequestAccepted(packet);
                        break;
                    case "MATCH_REQUEST_REJECTED":
                        GameEventHandler.OnMatchRequestRejected(packet);
                        break;
                    case "MATCH_REQUEST":
                        
                        GameEventHandler.OnMatchRequest(packet);
                        break;

                    case "NEW_MESSAGE":
                        // The message arrives as a JSON string inside the frame and is appended to
                        // the local list.
                        messages.Add(new Message(JObject.Parse(packet.GetString("data"))));
                        GameEventHandler.OnNewMessage();
                        break;
                    // Moves the account from pending requests to friends; the Contains checks keep
                    // both lists free of duplicates.
                    case "ADDED_NEW_FRIEND":
                        long newFriendId = packet.GetLong("accountId");
                        if (requestFriends.Contains(newFriendId))
                            requestFriends.Remove(newFriendId);

                        if (!friendList.Contains(newFriendId))
                            friendList.Add(newFriendId);

                        break;
                    case "REMOVE_FRIEND":
                        long removedFriendId = packet.GetLong("accountId");
                        if (friendList.Contains(removedFriendId))
                            friendList.Remove(removedFriendId);
                        break;
                    case "ON_EARN_CUP":
                        // The server sends the new total, which replaces the local count; "earn"
                        // only picks the event. A positive value raises OnEarnCup, and zero or
                        // less raises OnLoseCup with the value negated, so -3 reports 3.
                        cup.value = packet.GetInt("cup");

                        if (packet.GetInt("earn") > 0)
                        {
                            GameEventHandler.OnEarnCup(packet.GetInt("earn"));
                        }
                        else
                        {
                            GameEventHandler.OnLoseCup(-packet.GetInt("earn"));
                        }
                        break;
                    case "EDITOR_CHANGE_MAINDATA":
                        {
                            string key = packet.GetString("key");
                            string value = packet.GetString("value");
                            EditorChangeMainData(key, value);
                        }
                        break;

                }
                break;
            case "MATCH_ACTION":             
                switch (packet.body)
                {
                    case "MATCH_FINDED":
                       
                        Match.OnMatched(packet);
                        break;
                    default:
                        Match.OnReceivedAction(packet);
                        break;
                }
                break;
        }
    }


    /// <summary>
    /// Applies one field pushed from the server by name. Numeric values are parsed; a parse failure
    /// is logged and the field left unchanged, and unknown keys are ignored. Only gems and coins
    /// raise change events.
    /// </summary>
    void EditorChangeMainData(string key, string value)
    {
        try
        {

            switch (key)
            {
                case "Nickname":
                    nickname = value;
                    break;
                case "CountryCode":
                    countryCode = value;
                    break;
                case "Email":
                    email = value;
                    break;
                case "Gems":
                    onlineGems.value = long.Parse(value);
                    GameEventHandler.OnChangeGems();
                    break;
                case "Coins":
                    onlineCoins.value = long.Parse(value);
                    GameEventHandler.OnChangeCoins();
                    break;
                case "Level":
                    level.value = int.Parse(value);
                    break;
                case "Experience":
                    experience.value = int.Parse(value);
                    break;
                case "OutwardsLevel":
                    outwardsLevel.value = int.Parse(value);
                    break;
                case "ArmorLevel":
                    // Goes through the armorLevel property, so this also sends a PREFS_UPDATE
                    // frame when the value differs.
                    armorLevel =int.Parse(value);
                    break;
                case "DefenceLevel":
                    defenceLevel.value = int.Parse(value);
                    break;
                case "Cups":
                    cup.value = int.Parse(value);
                    break;
                case "firebaseId":
                    {
                        firebaseId = value;
                        break;
                    }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.StackTrace);
        }
      
    }
    public static void AddLocalMessage(Message msg)
    {
        if (hasInstance)
        {     
            instance.messages.Add(msg);
            GameEventHandler.OnNewMessage();
        }
    }
    /// <summary>
    /// Handles the server's login reply on the main thread: marks session and socket Connected,
    /// sends device info, copies the account fields, then parses the larger lists on a worker
    /// thread. isLogin becomes true only after that parse succeeds; a parse failure ends the
    /// session completely.
    /// </summary>
    void OnLoginToServer(DataFrame packet)
    {
        // Borrowed coins never carry over into a new login.
        borrowCoins.value = 0;

        disconnectTimer = 0;
        lastRecivedDataTimer = 0;
        Debug.Log("OnLoginToServer");


        status = ConnectionStatus.Connected;
        realStatus = ConnectionStatus.Connected;

        DataFrame dFrame = new DataFrame();
        dFrame.packetType = "ACTION";
        dFrame.body = "CLIENT_INFO";

        dFrame.SetValue("deviceModel", SystemInfo.deviceModel);
        dFrame.SetValue("deviceName", SystemInfo.deviceName);
        dFrame.SetValue("deviceType", SystemInfo.deviceType.ToString());
        dFrame.SetValue("deviceUniqueIdentifier", SystemInfo.deviceUniqueIdentifier.ToString());
        dFrame.SetValue("graphicsDeviceName", SystemInfo.graphicsDeviceName.ToString());
        dFrame.SetValue("platform", Application.platform.ToString());
        dFrame.SetValue("version", Application.version.ToString());
        // CLIENT_INFO goes into the batch and leaves with the next LateUpdate.
        SendFrame(dFrame);
            

        StartCoroutine(
            SendIpInfo(packet.GetString("clientIpUrlWebsite"))
            );
        // If a push id arrived before login, it is sent now that the session is ready.
        if (isOneSignalAvalibale)
            SyncOneSignalIDs();
            

        bool isFirstLogin = packet.GetBoolean("IsFirstLogin");
        if(isFirstLogin)
        {
            AnalyticsManager.DesignEvent(AnalyticsManager.Event.Register, AnalyticsManager.Event.Success);
        }
        // Only a first login returns a token; it is saved so later connections log in with it
        // instead of sending account data.
        if (isFirstLogin)
            {
                PlayerPrefs.SetString(KEY_TOKEN, packet.GetString("loginToken"));
                PlayerPrefs.Save();
            }

            instance.connectionId = packet.GetString("connectionId");
            instance.nickname = packet.GetString("Nickname");
            instance.countryCode = packet.GetString("Region");

            instance.email = packet.GetString("Email");
            instance.avatar = packet.GetString("Avatar");
            instance.onlineCoins.value = packet.GetLong("MyCoins");
            instance.onlineGems.value = packet.GetLong("MyGems");
            instance.uniqId = packet.GetString("UniqId");
            instance.armorLevel = packet.GetInt("ArmorLevel");
            instance.defenceLevel.value = packet.GetInt("DefenceLevel");
            instance.outwardsLevel.value = packet.GetInt("OutwardsLevel");
            lastVersion = packet.GetFloat("lastVersion");
            instance.level.value = packet.GetInt("MyLevel");
            instance.experience.value = packet.GetInt("MyExperience");
            instance.cup.value = packet.GetInt("Cup");
            // The value is narrowed to short before being stored, so it keeps only the low 16 bits
            // of what the server sent.
            instance.deltaChange.value = (short)packet.GetInt("DeltaChange");
            instance.id = packet.GetLong("Id");
            instance.turnTime = packet.GetFloat("TurnTime");
            instance.inviteLink = packet.GetString("inviteLink");
            instance.voiceLink = packet.GetString("voiceLink");
            // DateTime.Parse and TimeSpan.Parse use the device's current culture to read these
            // strings.
            loginDateTime = DateTime.Parse(packet.GetString("LoginDateTime"));
            lastLoginDateTime = DateTime.Parse(packet.GetString("LastLoginDateTime"));

            loginTimestamp = TimeSpan.Parse(packet.GetString("LoginTimestamp"));

            // The list parsing runs off the main thread, so none of these collections are complete
            // until the isLogin action below has run.
            ThreadAction(delegate
            {
                try
                {
                    // Each remote curve is built from its time and value keys and stored by name;
                    // a repeated name or key makes Dictionary.Add throw, which is caught below and
                    // ends the session.
                    JObject remoteParams = JObject.Parse( packet.GetString("RemoteParams"));
                    JArray remoteLineValuesJarray = (JArray)remoteParams["remoteLineValues"];
                    remoteLineValues = new Dictionary<string, LineValue>();
                    foreach(JObject lineValueObject in remoteLineValuesJarray)
                    {
                        LineValue lineValue = new LineValue();
                        foreach(JObject keyObject in (JArray)lineValueObject["keys"])
                        {
                            lineValue.AddValue((float) keyObject["time"], (float) keyObject["value"]);
                        }

                        remoteLineValues.Add((string)lineValueObject["name"], lineValue);
                    }

                    JArray remoteKeyValueJArray = (JArray)remoteParams["keyValueParams"];
                    remoteKeyValue = new Dictionary<string, string>();
                       
                    foreach (JObject keyValueObject in remoteKeyValueJArray)
                    {
                        remoteKeyValue.Add((string)keyValueObject["key"], (string)keyValueObject["value"]);
                    }

                    Debug.Log(remoteParams.ToString());




                    // Server prefs replace the local table; when a key repeats, the first entry is
                    // kept.
                    _OnlinePrefs.Clear();
                    JArray gamePrefs = JArray.Parse(packet.GetString("GamePrefs"));
                    foreach (JObject jO in gamePrefs)
                    {
                        OnlinePrefs onlinePref = new OnlinePrefs();
                        onlinePref.key = (string)jO["key"];
                        onlinePref.value.value = (string)jO["value"];

                        if (!_OnlinePrefs.ContainsKey(onlinePref.key))
                            _OnlinePrefs.Add(onlinePref.key, onlinePref);
                    }

                    // Timers are rebuilt under a lock because GetAllTimers can read them from
                    // other threads; duplicate keys keep the first timer.
                    lock (_OnlineTimers)
                    {
                        _OnlineTimers.Clear();
                        JArray timers = JArray.Parse(packet.GetString("GameTimers"));
                        foreach (JObject jO in timers)
                        {
                            OnlineTimer onlineTimer = new OnlineTimer();
                            onlineTimer.key = (string)jO["key"];
                            onlineTimer.time = (double)jO["time"];
                            onlineTimer.elapseTime = (double)jO["elapseTime"];

                            if (!_OnlineTimers.ContainsKey(onlineTimer.key))
                                instance._OnlineTimers.Add(onlineTimer.key, onlineTimer);
                        }
                    }

                    // A league's index is its position in the array, and its entry cost comes from
                    // Formula.BattleEntryCost for that index, not from the server. Example: the
                    // third league gets index 2 and BattleEntryCost(2).
                    lock (_leagues)
                    {
                        _leagues.Clear();
                        JArray leagues = JArray.Parse(packet.GetString("Leagues"));
                        int i = 0;
                        foreach (JObject jO in leagues)
                        {
                            OnlineLeague onlineLeague = new OnlineLeague();
                            onlineLeague.index = i;
                            onlineLeague.type = (LeagueType)(int)jO["type"];
                            onlineLeague.name = jO["name"].ToString();
                            onlineLeague.SetCoin(Formula.BattleEntryCost(i));
                            onlineLeague.xpWeight = (float)jO["xPWeight"];
                            onlineLeague.bonusCup = (int)jO["bonusCup"];
                            onlineLeague.bonusXp = (int)jO["bonusXp"];
                            onlineLeague.bonusXp = (int)jO["bonusXp"];
                            onlineLeague.botDifficultyGain = (float)jO["difficultyGain"];
                            instance._leagues.Add(onlineLeague);
                            i++;
                        }
                    }


                    // The message list is replaced wholesale, so messages added locally before
                    // login are lost.
                    JArray msgs = JArray.Parse(packet.GetString("Messages"));
                    lock (instance.messages)
                    {
                        instance.messages.Clear();
                        foreach (JObject jO in msgs)
                        {
                            Message msg = new Message(jO);
                            instance.messages.Add(msg);
                        }           
                    }

                    JArray friendListJArray = JArray.Parse(packet.GetString("FriendList"));
                    lock (instance.friendList)
                    {
                        instance.friendList.Clear();
                        // Each array element is converted to long by the explicit JToken
                        // conversion; a value that cannot convert throws and ends the session.
                        foreach (long friendId in friendListJArray)
                        {
                            instance.friendList.Add(friendId);
                        }
                    }

                    JArray friendRequestListJArray = JArray.Parse(packet.GetString("FriendRequestList"));
                    lock (instance.requestFriends)
                    {
                        instance.requestFriends.Clear();
                        foreach (long requesterId in friendRequestListJArray)
                        {
                            instance.requestFriends.Add(requesterId);
                        }
                    }


                    JArray leaderboardLeaguesArray = JArray.Parse(packet.GetString("LeaderboardLeagues"));
                    lock (_leaderboardLeagues)
                    {
                        _leaderboardLeagues.Clear();
                        foreach (JObject jO in leaderboardLeaguesArray)
                        {
                            LeaderboardLeague newLeague = new LeaderboardLeague(jO);
                            _leaderboardLeagues.Add(newLeague);
                        }
                    }


                    // The linked-account state from the server overwrites the static Google and
                    // Game Center data used in later LOGIN frames.
                    GoogleAccout.exist = packet.GetBoolean("googleAccount.exist");
                    if (GoogleAccout.exist)
                    {
                        GoogleAccout.SetInfo(JObject.Parse(packet.GetString("googleAccount.data")));
                    }

                    GameCenterAccount.exist = packet.GetBoolean("gameCenterAccount.exist");
                    if (GameCenterAccount.exist)
                    {
                        GameCenterAccount.SetInfo(JObject.Parse(packet.GetString("gameCenterAccount.data")));
                    }
                    JObject storeData = JObject.Parse(packet.GetString("StoreData"));
                    
                    lock (shopItems)
                    {
                        this.shopItems.Clear();
                        foreach (JObject jO in (JArray)storeData["items"])
                        {
                            this.shopItems.Add(new ShopItem(jO));
                        }
                    }

                }
                catch (System.Exception e)
                {
                    // The return skips the success action, so after a failed parse isLogin stays
                    // false and the login handlers never run.
                    UnityAction(delegate
                    {
                        OnErrorException(e, true);
                    });
                    return;
                }

                // Login completion runs back on the main thread; a failure in the mission or event
                // handlers is reported but isLogin stays true.
                UnityAction(delegate
                {                  
                    isLogin = true;                 
                    try
                    {
                        
                        MissionManager.Load();
                        MissionManager.OnLogin(loginDateTime);
                        GameEventHandler.OnLoginToServer();
                    }
                    catch (System.Exception e)
                    {
                        OnErrorException(e);
                    }
                });
        });
      
    }

    /// <summary>
    /// Runs after the server accepts a resume: timers and realStatus are reset, then every group
    /// still unacknowledged is resent under its original id, which lets the receiving side drop
    /// copies it already handled.
    /// </summary>
    void OnConsume()
    {
        Debug.Log("OnConsume");
        disconnectTimer = 0;
        lastRecivedDataTimer = 0;
        realStatus = ConnectionStatus.Connected;
        lock (notDeliverPakcets_sentBuffer)
        {
            foreach (KeyValuePair<int, GroupFrame> keyValue in notDeliverPakcets_sentBuffer)
            {
                ForceSentGroupFrame(keyValue.Value, false);
            }
        }
    }

    /// <summary>
    /// Acts only while the session is Connecting or Connected; errors at any other point are
    /// ignored. Certain native socket error codes choose NotFoundServer or EnternetSource, and any
    /// other error counts as UnKnown. fullDisconnect decides between ending the session and
    /// dropping only the socket.
    /// </summary>
    void OnErrorException(System.Exception e, bool fullDisconnect=false)
    {
        if (status == ConnectionStatus.Connecting || status == ConnectionStatus.Connected)
        {
            OnDisconnectType type = OnDisconnectType.UnKnown;

            if (e is SocketException)
            {
                SocketException socketException = (SocketException)e;
                switch (socketException.NativeErrorCode)
                {
                    case 10060:
                    case 10061:
                        type = OnDisconnectType.NotFoundServer;
                        break;
                    case 10051:
                        type = OnDisconnectType.EnternetSource;
                        break;
                }
            }
            
            if (status != ConnectionStatus.Disconnected)
            {
                if (fullDisconnect)
                    FullDisconnect(type);
                else
                {
                    Disconnect(type);
                }
                
            }
        }
    }

    void OnLog(string str)
    {        
        Debug.LogError(str);
    }

    /// <summary>
    /// Sent with an id on a worker thread, so whether it reaches the server depends on the process
    /// still running when the write happens.
    /// </summary>
    void OnApplicationQuit()
    {
        ForceSendFrame(new DataFrame() { packetType = "ACTION" , body = "OnApplicationQuit" } , true);
    }


    public static void  Hold()
    {
        isHold = true;
    }

    public static void ReleaseHold()
    {
        isHold = false;
    }
    /// <summary>
    /// Both remote lookups throw when the name is missing, rather than returning a default.
    /// </summary>
    public static float RemoteEvalulateLineValue(string name, float time)
    {
        if (instance.remoteLineValues.ContainsKey(name))
        {
            return instance.remoteLineValues[name].Evalulate(time);
        }
        throw new System.Exception("RemoteEvalulateLineValue not found : " + name);
    }
    public static float RemoteKeyValueFloat(string key)
    {
        if (instance.remoteKeyValue.ContainsKey(key))
        {
            // Parsed with the invariant culture, so "1.5" reads the same on every device locale.
            return float.Parse(instance.remoteKeyValue[key], System.Globalization.CultureInfo.InvariantCulture);
        }
        throw new System.Exception("RemoteKeyValueFloat not found : " + key);
    }

    /// <summary>
    /// Records when the pause began so the keep-alive thread can measure its length; resuming
    /// clears any hold. When logged in, the server is told about each change immediately.
    /// </summary>
    void OnApplicationPause(bool pauseState)
    {
        pause = pauseState;

        if(pauseState)
        {
            lastPauseTime = System.DateTime.Now;
        }
        else
        {
            ReleaseHold();
        }



        if (isLogin)
        {         
            
            Debug.Log("OnApplicationPause " + pauseState);
            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "OnApplicationPause";
            dFrame.SetValue("pauseState", pauseState);
            ForceSendFrame(dFrame,true);
        }
    }


    /// <summary>
    /// Socket, stream and reassembly state shared by Update, the connect thread and the send
    /// helpers.
    /// </summary>
    TcpClient tcpClient;
    NetworkStream networkStream;
    byte[] receivedBuffer = new byte[receivedBufferSize];

    /// <summary>
    /// Reassembly position: headerCounter counts header bytes 0 to 3 and is 4 while reading a
    /// payload, and payloadCounter counts payload bytes toward payloadLength.
    /// </summary>
    int headerCounter = 0;
    int payloadCounter = 0;
    uint payloadLength = 0;
    /// <summary>
    /// Batch filled by SendFrame and swapped out by LateUpdate.
    /// </summary>
    GroupFrame sendGroupFrame = new GroupFrame();
    List<byte> payloadBytesMaker = new List<byte>();

    byte[] headerBytes = new byte[4];

    int sendFlagC = 0;
    /// <summary>
    /// Running totals of bytes read and written, including length prefixes and keep-alives.
    /// </summary>
    long receivedBytes = 0;
    long sentBytes = 0;

    /// <summary>
    /// Socket-level drop only: it retires the current attempt and resets reassembly, but leaves
    /// status, isLogin and the undelivered buffer untouched, so Update can resume the same session.
    /// </summary>
    void Disconnect(OnDisconnectType type)
    {
        currentConSign = new object();
        realStatus = ConnectionStatus.Disconnected;
        headerCounter = 0;
        payloadCounter = -1;
        payloadBytesMaker.Clear();
    }

    /// <summary>
    /// Ends the whole session. realStatus is always cleared, but the rest, including the
    /// OnDisconnect event, runs only when status was not already Disconnected, so repeated calls
    /// raise the event once per session.
    /// </summary>
    public  static void FullDisconnect(OnDisconnectType type)
    {
        
        Debug.Log("FullDisconnect :"+type);
        instance.realStatus = ConnectionStatus.Disconnected;
        if (instance.status !=ConnectionStatus.Disconnected)
        {
            instance.currentConSign = new object();
            instance.status = ConnectionStatus.Disconnected;          
            instance.lastRecivedDataTimer = 0;
            instance.headerCounter = 0;
            instance.payloadCounter = -1;
            instance.payloadBytesMaker.Clear();
            instance.lastRecivedDataTimer = 0f;
            instance.isLogin = false;
            instance.readingWait = false;

            GameEventHandler.OnDisconnect(type);
        }
    }

    public List<Message> GetMessages() => messages;



    /// <summary>
    /// Linear search by exact, case-sensitive name; returns the first match or null.
    /// </summary>
    public OnlineLeague FindOnlineLeague(string leagueName)
    {
        foreach (OnlineLeague league in _leagues)
        {
            if (league.name.Equals(leagueName))
            {
                return league;
            }
        }
        return null;
    }
    /// <summary>
    /// Matches on the enum's name, so a league is found only when its server name equals that text.
    /// </summary>
    public OnlineLeague FindOnlineLeague(LeagueName leagueName)
    {
        foreach (OnlineLeague league in _leagues)
        {
            if (league.name.Equals(leagueName.ToString()))
            {
                return league;
            }
        }
        return null;
    }

    public static List<OnlineLeague> GetOnlineLeagues()
    {
        return instance._leagues;
    }

    public static Challenge FindOnlineChallenge(string challengeName)
    {
        if (!hasInstance)
            return null;

        return instance._challenges.Find(i => i.name.Equals(challengeName));
    }

    public static List<Challenge> GetOnlineChallenges()
    {
        return instance._challenges;
    }

    /// <summary>
    /// Returns the stored string for the key, or def when the key is absent or there is no
    /// instance.
    /// </summary>
    public static string GetOnlinePrefsString(string key, string def = "")
    {
        if (!hasInstance)
            return def;

        OnlinePrefs onlinePrefs;
        if (instance._OnlinePrefs.TryGetValue(key, out onlinePrefs))
        {
            return onlinePrefs.value.value;
        }

        return def;
    }

    /// <summary>
    /// The typed getters parse the stored string, and the default is turned into text and parsed
    /// back. A stored value in another format makes Parse throw, and the float getter uses the
    /// current culture.
    /// </summary>
    public static bool GetOnlinePrefsBoolean(string key, bool def = false)
    {
        return bool.Parse(GetOnlinePrefsString(key, def.ToString()));
    }
    public static int GetOnlinePrefsInteger(string key, int def = 0)
    {
        return int.Parse(GetOnlinePrefsString(key, def.ToString()));
    }
    public static float GetOnlinePrefsFloat(string key, float def = 0)
    {
        return float.Parse(GetOnlinePrefsString(key, def.ToString()));
    }

    public static void SetOnlinePrefsFloat(string key, float value)
    {
        SetOnlinePrefsData(key, value.ToString(), "float");
    }
    public static void SetOnlinePrefsInteger(string key, int value)
    {
        SetOnlinePrefsData(key, value.ToString(), "int");
    }
    public static void SetOnlinePrefsBool(string key, bool value)
    {
        SetOnlinePrefsData(key, value.ToString(), "bool");
    }
    public static void SetOnlinePrefsString(string key, string value)
    {
        SetOnlinePrefsData(key, value, "string");
    }

    /// <summary>
    /// Stores the value locally and sends a PREFS_UPDATE with a type tag only when it changed; a
    /// new key counts as a change. Example: setting "ARMOR" to 3 when it already holds "3" sends
    /// nothing.
    /// </summary>
    static void SetOnlinePrefsData(string key, string value, string type)
    {
        if (!hasInstance)
            return;

        bool change = false;

        OnlinePrefs onlinePrefs;
        if (!instance._OnlinePrefs.TryGetValue(key, out onlinePrefs))
        {
            onlinePrefs = new OnlinePrefs() { key = key };
            onlinePrefs.value.value = value;
            instance._OnlinePrefs.Add(onlinePrefs.key, onlinePrefs);
            change = true;
        }
        if (value != onlinePrefs.value.value)
        {
            onlinePrefs.value.value = value;
            change = true;
        }

        if (change)
        {
            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "PREFS_UPDATE";
            dFrame.SetValue("key", onlinePrefs.key);
            dFrame.SetValue("value", onlinePrefs.value.value);
            dFrame.SetValue("type", type);
            SendFrame(dFrame);
            Debug.Log("Sync NPrefs : " + key + "   " + value);
        }

    }

    public static void UnlockAchivment(int id)
    {
        
        DataFrame dFrame = new DataFrame();
        dFrame.packetType = "ACTION";
        dFrame.body = "UNLOCK_ACHIVMENT";
        dFrame.SetValue("achivmentId", id);
        SendFrame(dFrame);
    }

    /// <summary>
    /// Sets the timer's duration and zeroes its elapsed time, creating it if needed, then tells the
    /// server. Without an instance it returns a detached timer that is neither stored nor sent.
    /// </summary>
    public static OnlineTimer AddOrUpdateOnlineTimer(string key, TimeSpan time)
    {
        return AddOrUpdateOnlineTimer(key, time.TotalSeconds);
    }
    public static OnlineTimer AddOrUpdateOnlineTimer(string key, CustomTime time)
    {
        return AddOrUpdateOnlineTimer(key, time.TotalSecondes());
    }
    public static OnlineTimer AddOrUpdateOnlineTimer(string key, double time)
    {
        OnlineTimer onlineTimer;

        if (hasInstance)
        {


            if (!instance._OnlineTimers.TryGetValue(key, out onlineTimer))
            {
                onlineTimer = new OnlineTimer();
                onlineTimer.key = key;
                onlineTimer.time = time;
                onlineTimer.elapseTime = 0;

                instance._OnlineTimers.Add(onlineTimer.key, onlineTimer);
            }
            else
            {
                onlineTimer.time = time;
                onlineTimer.elapseTime = 0;
            }

            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "ADD_OR_UPDATE_TIMER";
            dFrame.SetValue("key", onlineTimer.key);
            dFrame.SetValue("time", onlineTimer.time);
            SendFrame(dFrame);


        }
        else
        {
            onlineTimer = new OnlineTimer() { key = key , time = time };
        }
        return onlineTimer;
    }

    /// <summary>
    /// Resets the stored timer locally only; nothing is sent, and an unknown key is ignored.
    /// </summary>
    public static void ResetTimer(string key)
    {
        OnlineTimer onlineTimer = GetOnlineTimer(key);
        if (onlineTimer != null)
        {
            onlineTimer.Reset();
        }
    }
    /// <summary>
    /// These two read the table without a lock or an instance check.
    /// </summary>
    public static bool HasOnlineTimer(string key)
    {
        return instance._OnlineTimers.ContainsKey(key);
    }
    public static bool RemoveOnlineTimer(string key)
    {
        return instance._OnlineTimers.Remove(key);
    }
    /// <summary>
    /// Returns null both when the key is unknown and when there is no instance.
    /// </summary>
    public static OnlineTimer GetOnlineTimer(string key)
    {
        OnlineTimer onlineTimer = null;

        if (hasInstance)
        {
            if (!instance._OnlineTimers.TryGetValue(key, out onlineTimer))
            {             
                return null;
            }

        }
      
        return onlineTimer;
    }

    public long GetOnlineGem() => onlineGems.value;

    /// <summary>
    /// Coins are cast to int before conversion, so totals beyond the int range wrap first.
    /// </summary>
    public static long CoinsToGem(long coins)
    {
        return Mathf.RoundToInt(Formula.CoinToGem((int)coins));
    }

    public static int GetCups() => instance.cup.value;

    public static int GetGem() => (int)instance.onlineGems.value;


    /// <summary>
    /// Sends the receipt as a PURCHASE request; the reply's "status" picks which callback runs, and
    /// either callback may be null.
    /// </summary>
    public static void Purchase(string receipt,System.Action OnSuccess=null, System.Action OnFaild=null)
    {
        DataFrame dFrame = new DataFrame();
        dFrame.SetValue("receipt", receipt);

        new MakeRequest("PURCHASE", dFrame, delegate(DataFrame responce) {

            bool success = responce.GetBoolean("status");
            if (success)
            {
                
                OnSuccess?.Invoke();
            }
            else
            {
                OnFaild?.Invoke();
            }
        });


    }
    /// <summary>
    /// Non-positive amounts are ignored; the local balance is raised before the server is told, and
    /// analytics are recorded only when an item id is given.
    /// </summary>
    public static void EarnGems(long gems, AnalyticsManager.ItemIds analyticsItemId = AnalyticsManager.ItemIds.None)
    {
        if (gems > 0)
        {
            instance.onlineGems.value += gems;

            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "EARN_GEMS";
            dFrame.SetValue("value", gems);
            SendFrame(dFrame);


            GameEventHandler.OnChangeGems();

            if(analyticsItemId != AnalyticsManager.ItemIds.None)
            {
                AnalyticsManager.AddResourceEvent(AnalyticsManager.ResourceEvent.Earn, AnalyticsManager.ResurceType.Gem, (int)gems, analyticsItemId);
            }
        }
    }

    public static void EarnCoins(long coins, bool CallChangeCoinsEvent = true, AnalyticsManager.ItemIds analyticsItemId = AnalyticsManager.ItemIds.None)
    {
        if (coins > 0)
        {
            instance.onlineCoins.value += coins;

            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "EARN_COINS";
            dFrame.SetValue("value", coins);
            SendFrame(dFrame);

            if (CallChangeCoinsEvent)
                GameEventHandler.OnChangeCoins();


            if (analyticsItemId != AnalyticsManager.ItemIds.None)
            {
                AnalyticsManager.AddResourceEvent(AnalyticsManager.ResourceEvent.Earn, AnalyticsManager.ResurceType.Coin, (int)coins, analyticsItemId);
            }
        }
    }
    /// <summary>
    /// By default borrowed coins are counted as spent. Example: 500 coins with 200 borrowed gives
    /// 300 available, so HasCoins(400) is false, while HasCoins(400, false) is true.
    /// </summary>
    public static bool HasCoins(long coins,bool useBorrowCoins=true)
    {
        return GetOnlineCoins(useBorrowCoins) >= coins;
    }
    public static bool HasGems(long gems)
    {
        return instance.onlineGems.value >= gems;
    }

    /// <summary>
    /// Checks, subtracts locally, then sends USE_GEMS; returns false without any change when the
    /// balance is too low.
    /// </summary>
    public static bool UseGems(long gems, AnalyticsManager.ItemIds analyticsItemId = AnalyticsManager.ItemIds.None)
    {
        if (HasGems(gems))
        {
            instance.onlineGems.value -= gems;
            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "USE_GEMS";
            dFrame.SetValue("value", gems);
            SendFrame(dFrame);

            GameEventHandler.OnChangeGems();


            if (analyticsItemId != AnalyticsManager.ItemIds.None)
            {
                AnalyticsManager.AddResourceEvent(AnalyticsManager.ResourceEvent.Use, AnalyticsManager.ResurceType.Gem, (int)gems, analyticsItemId);
            }

            return true;
        }
        return false;
    }
    /// <summary>
    /// The check can include borrowed coins, but only onlineCoins is reduced; the borrowed amount
    /// stays reserved until paid or removed.
    /// </summary>
    public static bool UseCoins(long coins, bool useBorrowCoins = true, AnalyticsManager.ItemIds analyticsItemId = AnalyticsManager.ItemIds.None)
    {
        if (HasCoins(coins, useBorrowCoins))
        {
            instance.onlineCoins.value -= coins;
            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "USE_COINS";
            dFrame.SetValue("value", coins);
            SendFrame(dFrame);
            GameEventHandler.OnChangeCoins();

            if (analyticsItemId != AnalyticsManager.ItemIds.None)
            {
                AnalyticsManager.AddResourceEvent(AnalyticsManager.ResourceEvent.Use, AnalyticsManager.ResurceType.Coin, (int)coins, analyticsItemId);
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Reserves coins locally without telling the server; the reservation lowers what
    /// GetOnlineCoins and HasCoins report until it is paid or removed.
    /// </summary>
    public static bool BorrowingCoins(long coins)
    {
        if (HasCoins(coins, true))
        {
            instance.borrowCoins.value+= coins;
            GameEventHandler.OnChangeCoins();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Charges the reservation against the raw balance. Example: 500 coins with 200 borrowed become
    /// 300 coins and 0 borrowed, and a USE_COINS of 200 is sent. If the raw balance cannot cover
    /// it, nothing changes. No coin change event is raised here.
    /// </summary>
    public static void PayBorrowCoins(AnalyticsManager.ItemIds analyticsItemId = AnalyticsManager.ItemIds.None)
    {
        if (HasCoins(instance.borrowCoins.value, false))
        {
            instance.onlineCoins.value -= instance.borrowCoins.value;

            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "USE_COINS";
            dFrame.SetValue("value", instance.borrowCoins.value);
            SendFrame(dFrame);
            long paidCoins = instance.borrowCoins.value;
            instance.borrowCoins.value = 0;

            if (analyticsItemId != AnalyticsManager.ItemIds.None)
            {
                AnalyticsManager.AddResourceEvent(AnalyticsManager.ResourceEvent.Use, AnalyticsManager.ResurceType.Coin, (int)paidCoins, analyticsItemId);
            }
        }
    }
    /// <summary>
    /// Drops the reservation without charging anything; login also clears it.
    /// </summary>
    public static void RemoveBorrowCoins()
    {
        instance.borrowCoins.value = 0;
        GameEventHandler.OnChangeCoins();
    }
    /// <summary>
    /// Adds one point at a time so a large gain crossing several levels uses each level's own
    /// maximum. Example: at 95 of 100, adding 10 levels up at the fifth point and leaves 5 on the
    /// next level, provided its maximum is above 5. One LEVEL_EXPERIENCE frame carries the final
    /// totals.
    /// </summary>
    public static void AddExperience(int value)
    {
        if (hasInstance && value > 0)
        {
            Debug.Log(" AddExperience " + value);
            for (int i = 0; i < value; i++)
            {
                instance.experience.value++;
                if (instance.experience.value >= GetMaxExperience())
                {
                    instance.experience.value = 0;
                    instance.level.value++;

                    GameEventHandler.OnLevelUp();
                }
            }

            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "LEVEL_EXPERIENCE";
            dFrame.SetValue("level", instance.level.value);
            dFrame.SetValue("exp", instance.experience.value);
            SendFrame(dFrame);
            GameEventHandler.OnExperienceChange(value);
        }
    }

    /// <summary>
    /// The local level rises first, then EARN_OUTWARDS sends the amount added, not the new total.
    /// </summary>
    public static void EarnOutwardsLevel(int value)
    {
        if (value > 0)
        {
            instance.outwardsLevel.value+=value;

            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "EARN_OUTWARDS";
            dFrame.SetValue("value", value);
            SendFrame(dFrame);
        }
    }

    public static int GetOutwardsLevel()
    {
        return instance.outwardsLevel.value;
    }

    /// <summary>
    /// With addXp, each level first grants Formula.DefenceUpgradeXp, so every step also sends its
    /// own LEVEL_EXPERIENCE frame; EARN_DEFENCE then carries the count added.
    /// </summary>
    public static void EarnDefenceLevel(int value, bool addXp = true)
    {
        if (value > 0)
        {
            for (int i = 0; i < value; i++)
            {
                if (addXp)
                {
                    AddExperience(Formula.DefenceUpgradeXp());
                }

                instance.defenceLevel.value++;
            }

            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "EARN_DEFENCE";
            dFrame.SetValue("value", value);
            SendFrame(dFrame);
        }
    }


    public static int GetDefenceLevel()
    {
        return instance.defenceLevel.value;
    }

    /// <summary>
    /// Each step goes through the armorLevel property, which writes the "ARMOR" pref and queues a
    /// PREFS_UPDATE, in addition to the final EARN_ARMOR with the count.
    /// </summary>
    public static void EarnArmor(int value, bool addXp = true)
    {
        if (value > 0)
        {
            for (int i = 0; i < value; i++)
            {
                if (addXp)
                {
                    AddExperience(Formula.ArmoryUpgradeXp());
                }

                instance.armorLevel++;
            }

            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "EARN_ARMOR";
            dFrame.SetValue("value", value);
            SendFrame(dFrame);
        }
    }

    public static int GetArmor()
    {
        if (hasInstance)
        {
            return instance.armorLevel;
        }
        return 0;
    }

    public static int GetArmorLevel(int armor)
    {
        return ShareResource.ArmorToLevel(armor);
    }

    public static int GetDefenceAvalableLevel(int defence)
    {
        return ShareResource.GetDefenceOpenLevel(defence);
    }

    /// <summary>
    /// The unlock level of the next defence step, looked up through ShareResource.
    /// </summary>
    public static int GetNextDefenceAvalableLevel()
    {
        return GetDefenceAvalableLevel(GetDefenceLevel()+1);
    }

    public static int GetMaxDefence()
    {
        return Formula.GetMaxDefence();
    }

    public static bool IsMaxDefence()
    {
        if (GetDefenceLevel() >= GetMaxDefence())
        {
            return true;
        }
        return false;
    }
    public static int GetNextArmorAvalableLevel()
    {
        return GetArmorLevel(GetArmor() + 1);
    }
    public static int GetArmorPrice(int armor)
    {
        return ShareResource.GetArmorPrice(armor);
    }

    public static int GetMaxArmor()
    {
        return AmmoManager.GetMaxArmor(true);
    }

    public static bool IsMaxArmor()
    {
        if (GetArmor() >= GetMaxArmor())
        {
            return true;
        }
        return false;
    }
    public static int GetExperience()
    {
        return instance.experience.value;
    }
    public static int GetMaxExperience()
    {
        return ShareResource.GetMaxExperience(GetLevel());
    }


    /// <summary>
    /// Returns the raw balance minus any borrowed coins by default, or 0 without an instance.
    /// </summary>
    public static long GetOnlineCoins(bool useBorrowCoins=true)
    {
        if (hasInstance)
        {
            if(useBorrowCoins)
                return instance.onlineCoins.value-instance.borrowCoins.value;

            return instance.onlineCoins.value;
        }
        return 0;
    }

    public static long GetAccounId()=> instance.id;
    
    public static int GetLevel()
    {
        if (hasInstance)
        {
            return instance.level.value;
        }
        return 0;
    }

    /// <summary>
    /// Sends CHANGE_EMAIL only when the address differs, but always stores the new value locally.
    /// </summary>
    public void SetEmail(string newEmail)
    {
        if (email == null || !email.Equals(newEmail))
        {
            SendFrame(new DataFrame()
            {
                packetType = "ACTION",
                body = "CHANGE_EMAIL",
                other = newEmail
            });
        }

        this.email = newEmail;
    }

    public string GetEmail() => email;
    

    /// <summary>
    /// Empty or null names are ignored; otherwise the change is sent only when the name differs.
    /// </summary>
    public void SetNickname(string nickname)
    {
        if(string.IsNullOrEmpty(nickname))
        {
            return;
        }
        if (this.nickname == null || !this.nickname.Equals(nickname))
        {
            SendFrame(new DataFrame()
            {
                packetType = "ACTION",
                body = "CHANGE_NIKENAME",
                other = nickname
            });
        }

        this.nickname = nickname;

        
    }

    public string GetNickname() => nickname;
    public static string GetCountryCode()
    {
        if (hasInstance)
        {
            return instance.countryCode;
        }
        return System.String.Empty;
    }

    /// <summary>
    /// Always sends, even when the avatar is unchanged; the id is kept as text.
    /// </summary>
    public void SetAvatar(Avatar newAvatar)
    {
        avatar = newAvatar.id.ToString();

        SendFrame(new DataFrame()
        {
            packetType = "ACTION",
            body = "CHANGE_AVATAR",
            other = newAvatar.id.ToString()
        });
    }
    /// <summary>
    /// Parses the stored id, so it throws when the avatar text is null or not a number.
    /// </summary>
    public Avatar GetAvatar() => new Avatar(int.Parse(avatar));

    public static long GetBorrowCoins()
    {
        if (!hasInstance)
            return 0;
        return instance.borrowCoins.value;
    }

    /// <summary>
    /// Records the id and sends it now if logged in; otherwise OnLoginToServer sends it once login
    /// completes.
    /// </summary>
    public static void SetFirebaseId(string firebaseId)
    {
        instance.isOneSignalAvalibale = true;
        instance.firebaseId = firebaseId;

        if (instance.isLogin)
            SyncOneSignalIDs();
    }

    static void SyncOneSignalIDs()
    {
        DataFrame dFrame = new DataFrame();
        dFrame.packetType = "ACTION";
        dFrame.body = "FIREBASE_ID";
        dFrame.SetValue("id", instance.firebaseId);
        SendFrame(dFrame);
    }


    /// <summary>
    /// The tank list and selected index are sent as a JSON string in the frame's other field.
    /// </summary>
    public static void SetProfileTankData(List<TankData>tank, int selectedIndex)
    {
    

        DataFrame dFrame = new DataFrame();
        dFrame.packetType = "ACTION";
        dFrame.body = "CHANGE_PROFILE_TANK";
        JObject jO = new JObject();
        JArray jA = new JArray();
        foreach (TankData t in tank)
            jA.Add(t.ToJson());
        jO["tanks"] = jA;
        jO["selectedIndex"] = selectedIndex;
        dFrame.other = jO.ToString();
        SendFrame(dFrame);
    }

    public static bool IsFriend(long accountId)
    {
        if (!hasInstance)
            return false;
        return instance.friendList.Contains(accountId);
    }

    public static bool IsExistFriendRequest(long accountId)
    {
        return instance.requestFriends.Contains(accountId);
    }

    /// <summary>
    /// Skipped when the account is already a friend or already pending; otherwise the request is
    /// recorded locally as pending and sent.
    /// </summary>
    public static void FriendRequest(long accountId)
    {
        if(!instance.requestFriends.Contains(accountId)
            && !instance.friendList.Contains(accountId))
        {
            if (!instance.requestFriends.Contains(accountId))
                instance.requestFriends.Add(accountId);
            Debug.Log("Frind Request Sended To " + accountId);
            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "FRIEND_REQUEST";
            dFrame.SetValue("accountId", accountId);
            SendFrame(dFrame);
        }
    }


    /// <summary>
    /// Moves the account from pending requests to friends locally before telling the server; no
    /// change when it is already a friend.
    /// </summary>
    public static void FriendAccept(long accountId)
    {
        if(!instance.friendList.Contains(accountId))
        {
            instance.requestFriends.Remove(accountId);
            instance.friendList.Add(accountId);
            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "FRIEND_ACCEPT";
            dFrame.SetValue("accountId", accountId);
            SendFrame(dFrame);
        }
    }

    public static void FriendReject(long accountId)
    {
        Debug.Log(accountId + "Request Rejected");
        DataFrame dFrame = new DataFrame();
        dFrame.packetType = "ACTION";
        dFrame.body = "FRIEND_REJECT";
        dFrame.SetValue("accountId", accountId);
        SendFrame(dFrame);
    }

    public static void FriendRemove(long accountId)
    {
        if (instance.friendList.Contains(accountId))
        {
            Debug.Log(accountId + " Remove From Friends");
            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "FRIEND_REMOVE";
            dFrame.SetValue("accountId", accountId);
            SendFrame(dFrame);
            instance.friendList.Remove(accountId);
        }
    }

    /// <summary>
    /// Returns a copy taken under lock, so the list can be read while login parsing replaces it.
    /// </summary>
    public static List<LeaderboardLeague> GetLeaderboardLeagues()
    {
        lock (instance._leaderboardLeagues)
        {
            return instance._leaderboardLeagues.ToList();
        }
    }

    /// <summary>
    /// Shop lookups work on a copy and return the first match or null.
    /// </summary>
    public static List<ShopItem> GetShopItems() => instance.shopItems.ToList();
    public static ShopItem GetShopItem(int index) => GetShopItems().Find(item => item.index == index);
    public static ShopItem GetShopItem(string sku) => GetShopItems().Find(x => x.sku == sku);

    public static LeaderboardLeague GetLeaderboardLeague(int order)
    {
        return GetLeaderboardLeagues().Find(x => x.leagueOrder == order);
    }

    public static void SendGift(long accountId)
    {
        Debug.Log("Sent gift to " + accountId);

        DataFrame dFrame = new DataFrame();
        dFrame.packetType = "ACTION";
        dFrame.body = "SEND_GIFT";
        dFrame.SetValue("accountId", accountId);
        SendFrame(dFrame);
    }

    public static void MatchRequest(long accountId, string leaugeName)
    {
        Debug.LogWarning("Match Request Sended To " + accountId);
        DataFrame dFrame = new DataFrame();
        dFrame.packetType = "ACTION";
        dFrame.body ="MATCH_REQUEST";
        dFrame.SetValue("accountId", accountId);
        dFrame.SetValue("leagueName", leaugeName);
        SendFrame(dFrame);
    }

    public static void AcceptMatchRequest(long accountId)
    {
        Debug.Log("Accept match Request Sended To " + accountId);
        DataFrame dFrame = new DataFrame();
        dFrame.packetType = "ACTION";
        dFrame.body = "ACCEPT_MATCH_REQUEST";        
        dFrame.SetValue("accountId", accountId);
        SendFrame(dFrame);
    }

    public static void RejectMatchRequest(long accountId)
    {
        Debug.Log("Reject match Request Sended To " + accountId);
        DataFrame dFrame = new DataFrame();
        dFrame.packetType = "ACTION";
        dFrame.body = "REJECT_MATCH_REQUEST";
        dFrame.SetValue("accountId", accountId);
        SendFrame(dFrame);
    }
    /// <summary>
    /// Empty on purpose: Update only uses its Invoke as a 5 s timer between resume attempts.
    /// </summary>
    void TryToConsumeFlag()
    {
    }

    /// <summary>
    /// Counts messages whose IsReaded is false; 0 without an instance.
    /// </summary>
    public static int GetUnReadMessageCount()
    {
        if (hasInstance)
            return instance.messages.FindAll(i => !i.IsReaded()).Count;
        return 0;
    }
    /// <summary>
    /// Starts a fresh connection that logs in, as opposed to the internal resume path.
    /// </summary>
    public void ConnectToServer()
    {
        ConnectToServer(false, false);
    }

    /// <summary>
    /// All work runs on a worker thread and Connect blocks it. self marks a retry from Update,
    /// which keeps connectingTimer running; consume marks a resume that keeps the undelivered
    /// buffer, received ids and status, whereas a fresh connect resets them all.
    /// </summary>
    void ConnectToServer(bool self,bool consume)
    {
        ThreadAction(delegate
        {

            if (!self)
                connectingTimer = 0;

            // The new token makes any older connect or keep-alive thread see it is stale.
            object conSign = new object();
            this.currentConSign = conSign;
            
            try
           {
                headerCounter = 0;
                payloadCounter = 0;
                payloadLength = 0;
                lock (payloadBytesMaker)
                {
                    payloadBytesMaker.Clear();
                }

                if (!consume)
                {
                    lock (sendGroupFrame)
                    {
                        sendGroupFrame.Clear();
                    }
                    canNotConnectToServerFlag = false;
                    isForceDisconnect = false;
                    this.status = ConnectionStatus.Connecting;
                    disconnectTimer = 0;
                    lastRecivedDataTimer = 0;
                    lastKeepAliveTimer = 0;
                    connectionId = string.Empty;
                    notDeliverPakcets_sentBuffer.Clear();
                    handledPacketIds.Clear();
                }

                realStatus = ConnectionStatus.Connecting;


                if (ipV6 && Socket.OSSupportsIPv6)
                {
                    tcpClient = new TcpClient(AddressFamily.InterNetworkV6);
                }
                else
                {
                    tcpClient = new TcpClient(AddressFamily.InterNetwork);
                }
                
                // Disables Nagle's algorithm so small frames such as keep-alives and
                // acknowledgements are written without delay.
                tcpClient.Client.NoDelay = true;
                tcpClient.Connect(address, port);
                Debug.Log("Connected to server");
                // If another attempt or a disconnect replaced the token while Connect was
                // blocking, this socket is left unused.
                if (conSign == currentConSign)
                {
                    lastRecivedDataTimer = 0;
                    lastKeepAliveTimer = 0;
                    connectingTimer = 0;
                    networkStream = tcpClient.GetStream();
                    // The handshake is plain ASCII with a 4-byte length, not compressed JSON; the
                    // server sees "MAIN," followed by the app version.
                    byte[] data = Encoding.ASCII.GetBytes("MAIN," + appVersion);
                    List<byte> sentBytes = new List<byte>();
                    sentBytes.AddRange(System.BitConverter.GetBytes((uint)data.Length));
                    sentBytes.AddRange(data);
                    byte[] bytes = sentBytes.ToArray();

                    instance.networkStream.Write(bytes, 0, bytes.Length);
                    instance.networkStream.Flush();
                    instance.sentBytes += bytes.Length;


                    // The first keep-alive goes out 4 s after connecting; the login or resume
                    // frame is sent from the main thread.
                    ThreadAction(delegate
                    {
                        LoopSendKeepAlive(conSign);
                    }, 4f);
                    UnityAction(delegate
                    {
                        onConnectedToServer(conSign, consume);
                    });
                }

            }
            catch (System.Exception e)
            {
                // Failures of a stale attempt are ignored. A failed fresh connect ends the
                // session; a failed resume only drops the socket, so Update tries again after its
                // 5 s timer.
                if (conSign == currentConSign)
                {
                    if (consume == false)
                    {
                        UnityAction(delegate
                        {
                            OnErrorException(e, true);
                        });
                    }
                    else
                    {

                        UnityAction(delegate
                        {
                            OnErrorException(e);
                        });

                    }
                }
                
            }
        });
    }
    static void Log(string str)
    {
        Debug.Log(str);
    }
    /// <summary>
    /// Set when the client itself ended a paused session, and cleared on the next fresh connect.
    /// </summary>
    public static bool isForceDisconnect { get; private set; } = false;

    /// <summary>
    /// Runs on its own thread every 4 s while this attempt is current and the session is up. Each
    /// run schedules the next before writing, so one failed write does not stop later ones. When
    /// paused for more than 11 s outside the editor and without a hold, it tells the server, closes
    /// the socket and ends the session instead.
    /// </summary>
    void LoopSendKeepAlive(object conSign)
    {
        if (currentConSign == conSign)
        {
            if (status == ConnectionStatus.ConnectedWaitForData || status == ConnectionStatus.Connected)
            {
                try
                {
                    if(!isHold && pause)
                    {
                        // lastPauseTime starts at DateTime.MaxValue, so the difference is negative
                        // and cannot pass the limit before a pause has been recorded.
                        if((System.DateTime.Now- lastPauseTime).TotalSeconds> 11&& !isEditor)
                        {
                            try
                            {
                                ForceSendFrame(new DataFrame() { body = "DISCONNECT" } ,true);
                                isForceDisconnect = true;
                                if(networkStream !=null)
                                    networkStream.Close();
                                if (tcpClient != null)
                                    tcpClient.Close();
                            }
                            catch
                            {

                            }
                           
                            UnityAction(delegate {
                                FullDisconnect(OnDisconnectType.NotUse);
                            });

                            return;
                        }
                    }

                    ThreadAction(delegate
                    {
                        LoopSendKeepAlive(conSign);
                    }, 4f);


                    // A keep-alive is just a length prefix of zero with no payload; zero-length
                    // packets arriving from the server are treated in Update as keep-alive
                    // replies.
                    List<byte> sentBytes = new List<byte>();
                    sentBytes.AddRange(System.BitConverter.GetBytes((uint)0));
                    int length = sentBytes.Count;
                    lock (sendLock)
                        instance.networkStream.Write(sentBytes.ToArray(), 0, length);
                    instance.sentBytes += length;
                }
                catch (System.Exception e)
                {
                    // Errors are reported only if this loop still belongs to the current,
                    // connected attempt.
                    if (currentConSign == conSign)
                    {
                        if (status == ConnectionStatus.ConnectedWaitForData || status == ConnectionStatus.Connected)
                        {
                            UnityAction(delegate
                            {
                                 OnErrorException(e);
                            });
                        }
                            
                    }
                }
            }
        }
    }


    public long GetSentBytes()
    {
        return sentBytes;
    }

    public long GetReceivedBytes()
    {
        return receivedBytes;
    }




    /// <summary>
    /// Inflates the gzip data 4096 bytes at a time until Read returns 0, collecting everything in
    /// memory.
    /// </summary>
    static byte[] Decompress(byte[] gzip)
    {

        using (GZipStream stream = new GZipStream(new MemoryStream(gzip), CompressionMode.Decompress))
        {
            const int size = 4096;
            byte[] buffer = new byte[size];
            using (MemoryStream memory = new MemoryStream())
            {
                int count = 0;
                do
                {
                    count = stream.Read(buffer, 0, size);
                    if (count > 0)
                    {
                        memory.Write(buffer, 0, count);
                    }
                }
                while (count > 0);
           
                return memory.ToArray();
            }
        }
    }

    public static void ReportAccount(long accountId)
    {
    }

    /// <summary>
    /// leaveOpen keeps the memory stream usable after the gzip stream is disposed, and disposing it
    /// writes the gzip footer before the bytes are copied out.
    /// </summary>
    static byte[] Compress(byte[] raw)
    {

        using (MemoryStream memory = new MemoryStream())
        {
            using (GZipStream gzip = new GZipStream(memory, CompressionMode.Compress, true))
            {
                gzip.Write(raw, 0, raw.Length);
            }
           
            return memory.ToArray();
        }
    }

    /// <summary>
    /// Set when the app pauses; the keep-alive loop measures pause length from it.
    /// </summary>
    static DateTime lastPauseTime = System.DateTime.MaxValue;
    /// <summary>
    /// Queue of work handed from worker threads to the main thread; filled by UnityAction and
    /// drained by ActionProcessUpdate.
    /// </summary>
    static readonly List<Action> actionInvoke = new List<Action>();


    /// <summary>
    /// Runs on the main thread each frame. The queue is copied and cleared, then run while the lock
    /// is still held, so other threads wait in UnityAction during the run. Work queued by an action
    /// on this thread re-enters the lock and runs next frame.
    /// </summary>
    void ActionProcessUpdate()
    {
        Monitor.Enter(actionInvoke);
        try
        {
            if (actionInvoke.Count > 0)
            {




                List<Action> list = actionInvoke.ToList();

                actionInvoke.Clear();
                foreach (Action action in list)
                {
                    // An action that throws is logged; the rest of the batch still runs.
                    try
                    {
                        if (action != null)
                            action.Invoke();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
            }


        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        finally
        {
            Monitor.Exit(actionInvoke);
        }
    }

    /// <summary>
    /// Runs the action on a new background thread, which does not keep the process alive on exit.
    /// </summary>
    public static void ThreadAction(Action action)
    {
        if (action != null)
        {
            Thread thread = new Thread(new ThreadStart(delegate ()
            {
                action.Invoke();
            }));
            thread.IsBackground = true;
            thread.Start();
        }
    }

    /// <summary>
    /// Sleeps for the delay in seconds, then runs the action; unlike the overload above, it does
    /// not mark the thread as background.
    /// </summary>
    public static void ThreadAction(Action action, float delay)
    {
        if (action != null)
        {
            Thread thread = new Thread(new ThreadStart(delegate ()
            {
                Thread.Sleep((int)(delay * 1000));
                action.Invoke();
            }));
            thread.Start();
        }
    }

    /// <summary>
    /// Queues an action for the main thread; it runs during the next Update, before the network
    /// read.
    /// </summary>
    public static void UnityAction(Action action)
    {
        lock (actionInvoke)
            actionInvoke.Add(action);
    }


    /// <summary>
    /// Static Google sign-in data, filled either by SetInfo from the login packet or by the sign-in
    /// code, and serialised by ToObject for LOGIN and the account frames.
    /// </summary>
    [System.Serializable]
    public static class GoogleAccout
    {
        public static bool exist { get; set; }
        public static string authCode { get; set; }
        public static string gmail { get; set; }
        public static string imageLink { get; set; }
        public static string displayName { get; set; }
        public static string userId { get; set; }

        public static void SetToServer()
        {
            exist = true;
            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "SET_GOOGLE_ACCOUNT";
            dFrame.SetValue("data", ToObject().ToString());
            GameNetwork.SendFrame(dFrame);
        }

        public static void RemoveFromServer()
        {
            exist = false;
            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "REMOVE_GOOGLE_ACCOUNT";
            dFrame.SetValue("data", ToObject().ToString());
            GameNetwork.SendFrame(dFrame);
        }

        /// <summary>
        /// Asks the server for a game account linked to this Google data; the reply's "exist"
        /// chooses which callback runs, and each callback may be null.
        /// </summary>
        public static void GetGameAccount(System.Action<GameAccount> onExist, System.Action onNotExist)
        {
            DataFrame dFrame = new DataFrame();
            dFrame.SetValue("data", ToObject().ToString());
            new MakeRequest("GETGAMEACCOUNT_GOOGLE_ACCOUNT", dFrame, delegate (DataFrame responce)
            {
                bool exist = responce.GetBoolean("exist");
                if (exist)
                {
                    GameAccount account = new GameAccount();
                    account.loginToken = responce.GetString("loginToken");
                    account.nickName = responce.GetString("nickName");
                    account.level = responce.GetInt("level");
                    account.region = responce.GetString("region");
                    onExist?.Invoke(account);
                }
                else
                {
                    onNotExist?.Invoke();
                }
            });
        }

        public static void SetInfo(JObject jo)
        {
            authCode = (string)jo["authCode"];
            userId = (string)jo["userId"];
            gmail = (string)jo["gmail"];
            imageLink = (string)jo["imageLink"];
            displayName = (string)jo["displayName"];
        }

        public static JObject ToObject()
        {
            return new JObject()
            {
                ["authCode"] = authCode,
                ["userId"] = userId,
                ["gmail"] = gmail,
                ["imageLink"] = imageLink,
                ["displayName"] = displayName
            };
        }
    }

    /// <summary>
    /// Same shape and flow as the Google class, but its JSON uses "mail" instead of "gmail".
    /// </summary>
    [System.Serializable]
    public static class GameCenterAccount
    {
        public static bool exist { get; set; }
        public static string authCode { get; set; }
        public static string mail { get; set; }
        public static string imageLink { get; set; }
        public static string displayName { get; set; }
        public static string userId { get; set; }

        public static void SetToServer()
        {
            exist = true;
            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "SET_GAMECENTER_ACCOUNT";
            dFrame.SetValue("data", ToObject().ToString());
            GameNetwork.SendFrame(dFrame);
        }

        public static void RemoveFromServer()
        {
            exist = false;
            DataFrame dFrame = new DataFrame();
            dFrame.packetType = "ACTION";
            dFrame.body = "REMOVE_GAMECENTER_ACCOUNT";
            dFrame.SetValue("data", ToObject().ToString());
            GameNetwork.SendFrame(dFrame);
        }

        public static void GetGameAccount(System.Action<GameAccount> onExist, System.Action onNotExist)
        {
            DataFrame dFrame = new DataFrame();
            dFrame.SetValue("data", ToObject().ToString());
            new MakeRequest("GETGAMEACCOUNT_GAMECENTER_ACCOUNT", dFrame, delegate (DataFrame responce)
            {
                bool exist = responce.GetBoolean("exist");
                if (exist)
                {
                    GameAccount account = new GameAccount();
                    account.loginToken = responce.GetString("loginToken");
                    account.nickName = responce.GetString("nickName");
                    account.level = responce.GetInt("level");
                    account.region = responce.GetString("region");
                    onExist?.Invoke(account);
                }
                else
                {
                    onNotExist?.Invoke();
                }
            });
        }

        public static void SetInfo(JObject jo)
        {
            authCode = (string)jo["authCode"];
            userId = (string)jo["userId"];
            mail = (string)jo["mail"];
            imageLink = (string)jo["imageLink"];
            displayName = (string)jo["displayName"];
        }

        public static JObject ToObject()
        {
            return new JObject()
            {
                ["authCode"] = authCode,
                ["userId"] = userId,
                ["mail"] = mail,
                ["imageLink"] = imageLink,
                ["displayName"] = displayName
            };
        }
    }

    /// <summary>
    /// Summary of an existing account returned by the linked-account lookups, including the token
    /// needed to switch to it.
    /// </summary>
    public class GameAccount
    {
        public string loginToken;
        public int level;
        public string nickName;
        public string region;
    }

    /// <summary>
    /// Explicit values keep the numbers fixed; note that ConnectedWaitForData (1) sits below
    /// Connecting (2).
    /// </summary>
    public enum ConnectionStatus
    {
        Disconnected = 0,
        ConnectedWaitForData = 1,
        Connecting = 2,
        Connected = 3,
    }

    /// <summary>
    /// Reasons passed to FullDisconnect and GameEventHandler.OnDisconnect; the numbers are fixed
    /// explicitly.
    /// </summary>
    public enum OnDisconnectType
    {
        EnternetSource = 0,
        NotServerRespond = 1,
        NotFoundServer = 2,
        UnKnown = 3,
        LowNetwork = 4,
        NotUse = 5,
        ChangeAccount = 6,
        ServerError = 7,
        NotFoundAccount = 8,
    }
}
