using System;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json;
using Network;
using UnityEngine;
using Wrpc;
using WatcherSDK;
using Lanroren;
using UI;


/// <summary>
/// New Network Manager.
/// </summary>
public class NewNetworkManager : MonoBehaviour
{

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static NewNetworkManager Instance {
        // Reuses a scene instance if one exists, otherwise creates a host object; Start then makes
        // it survive scene loads.
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(NewNetworkManager)) as NewNetworkManager;
                if (_instance == null) {
                    var obj = new GameObject("NewNetworkManager");
                    _instance = obj.AddComponent<NewNetworkManager>();
                }
            }
            return _instance;
        }
    }

    private static NewNetworkManager _instance = null;

    /// <summary>
    /// Gets the finger print.
    /// </summary>
    /// <value>The finger print.</value>
    public ulong FingerPrint {
      get {
        ulong localUid = 0;
        // A fingerprint that does not parse yields 0.
        ulong.TryParse(_wc.FingerPrint, out localUid);

        return localUid;
      }
    }

    /// <summary>
    /// Gets the client stub.
    /// </summary>
    /// <value>The client stub.</value>
    public ClientStub ClientStub {
        get {
            return _cs;
        }
    }

    /// <summary>
    /// Gets the watcher connection.
    /// </summary>
    /// <value>The watcher connection.</value>
    public WatcherConnection WatcherConnection {
        get {
            return _wc;
        }
    }

    /// <summary>
    /// Gets the entity manager.
    /// </summary>
    /// <value>The entity manager.</value>
    public EntityManager EntityManager {
        get {
            return _em;
        }
    }

    /// <summary>
    /// Gets the is client stub available.
    /// </summary>
    /// <value><c>true</c> if this instance is client stub available; otherwise, <c>false</c>.</value>
    public bool IsClientStubAvailable {
        get {
            return _cs != null;
        }
    }

    void Start()
    {
        gameObject.AddComponent<DontDestroy>();
    }

    void Update()
    {
        if (_wc != null)
        {
            // The connection is driven by this frame tick; nothing is processed while the
            // component is disabled.
            _wc.Tick(Time.deltaTime);
        }
    }

    /// <summary>
    /// Initialize the specified ip and port.
    /// </summary>
    /// <param name="ip">Ip.</param>
    /// <param name="port">Port.</param>
    public void Initialize(string ip, int port)
    {
        var log = new WatcherSDK.Logger((int)LogLevel.INFO);
        if (_wc != null) {
            _wc.OnHandshaked -= OnHandshaked;
            _wc.OnDisconnected -= OnDisconnected;
            _wc.Disconnect();
            _isConnected = false;
        }
        if (_em != null) {
            _em.EventSystem.OnEntityCreated -= OnEntityDataCreated;
            _em.EventSystem.OnEntityDestroyed -= OnEntityDataDestroyed;
        }
        _wc = new WatcherConnection(ip, port, log, (int)DebugLevel.MEDIUM);
        _em = new EntityManager(log);
        //设置客户端代理
        var clientService = new ClientService(_em);
        _cs = new ClientStub(_wc, log, clientService);

        // Handlers are removed before being added, so they never double up; the old connection
        // has its handlers removed above.
        _em.EventSystem.OnEntityCreated -= OnEntityDataCreated;
        _em.EventSystem.OnEntityCreated += OnEntityDataCreated;
        _em.EventSystem.OnEntityDestroyed -= OnEntityDataDestroyed;
        _em.EventSystem.OnEntityDestroyed += OnEntityDataDestroyed;
        _wc.OnHandshaked -= OnHandshaked;
        _wc.OnHandshaked += OnHandshaked;
        _wc.OnDisconnected -= OnDisconnected;
        _wc.OnDisconnected += OnDisconnected;

        // The connect timeout is 10000, longer than the default.
        _wc.Connect(10000);//超时时间加长
    }

    /// <summary>
    /// Disconnect this instance.
    /// </summary>
    public void Disconnect() {
        if(_wc != null) {
            _wc.Disconnect();
        }
    }


    /// <summary>
    /// Returns the input when it is already an IP literal; otherwise it resolves it through DNS and
    /// returns the first address. DNS lookup blocks the caller, and a failed lookup throws.
    /// </summary>
    public string GetIpByDomain(string domain)
    {
      try
      {
        IPAddress ipaddress = IPAddress.Parse(domain);

        return domain;
      }
      catch (Exception ex) {
        IPHostEntry entry = Dns.GetHostEntry(domain);
        return entry.AddressList[0].ToString();
      }
    }

    public bool IsConnected
    {
        get { return _isConnected; }
    }

    private void OnHandshaked() {
        _isConnected = true;
        if (OnServerConnected != null) {
            OnServerConnected();
        }
        D.Warn("OnHandshaked: ConnId -> " + _wc.ConnId);
    }

    /// <summary>
    /// The flag is cleared before listeners run, so they see IsConnected as false.
    /// </summary>
    private void OnDisconnected(bool connected) {
        _isConnected = false;
        if (OnServerDisconnected != null) {
            OnServerDisconnected(connected);
        }

        D.Warn("OnDisconnected: ConnId -> " + _wc.ConnId);
    }

    private void OnEntityDataCreated(IEntity entity) {
        if (OnEntityCreated != null) {
            OnEntityCreated(entity);
        }
    }

    private void OnEntityDataDestroyed(IEntity entity) {
        if (OnEntityDestroyed != null) {
            OnEntityDestroyed(entity);
        }
    }

    /// <summary>
    /// Shows the network retry.
    /// </summary>
    public void ShowNetworkRetry() {
        // The blocker name must match the one in HideNetworkRetry.
        UIManager.inst.ShowSystemBlocker("FullScreenWait");
        RequestManager.inst.ShowRetryTip();
    }

    /// <summary>
    /// Hides the network retry.
    /// </summary>
    public void HideNetworkRetry() {
        UIManager.inst.HideSystemBlocker("FullScreenWait");
    }

    private WatcherConnection _wc;
    private ClientStub _cs;
    private EntityManager _em;
    private bool _isConnected = false;

    public Action OnServerConnected;
    public Action<bool> OnServerDisconnected;
    public Action<IEntity> OnEntityCreated;
    public Action<IEntity> OnEntityDestroyed;
    /// <summary>
    /// OnEntityUpdated is never raised by this class.
    /// </summary>
    public Action<IEntity> OnEntityUpdated;
}
