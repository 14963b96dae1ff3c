/*
 * Lists magic-ladder battle logs under three tabs: failed defences, successful defences and
 * robberies. Each tab sends a getBattleSummary request. The reply comes back through a private
 * event and is decoded into _logList, then a row is spawned for each log from a hidden template.
 * Viewing a defence tab saves its newest log time, and the red-point requests sent at open compare
 * against that saved time to count new logs. Handlers are added in OnOpen and removed in OnClose,
 * and the rows are destroyed there too.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 魔法战日志
/// </summary>
public class BattleLogPopup : UI.Dialog
{
	/// <summary>
	/// The values double as tab indices of _uiButtonBar. For the two defence tabs they also match
	/// the "win" flag and the key of the log array in the summary reply.
	/// </summary>
	public enum LogType
	{
		DefendFailed = 0,
		DefendSuceess= 1,
		Rob = 2,
	}

	public UIButtonBar _uiButtonBar;
	public UIScrollView _scrollView;
	public UIGrid _grid;
	public GameObject _tempalte;
	public UILabel _successRedPoint;
	public UILabel _failedRedPoint;
	public UILabel _noLogTip;

	private bool _disposed = false;
	/// <summary>
	/// Read by callbacks that arrive later, such as the report and error handlers, so it must
	/// always hold the tab of the last request sent.
	/// </summary>
	private LogType _currentLogSelected;

	private const int ERRNO_MAGIC_ENERGY_LADDER_REPORT_NOT_FOUND = 4700071;
	/// <summary>
	/// The row components now on screen. ClearData unhooks and destroys them before each rebuild
	/// and on close.
	/// </summary>
	private List<MagicLadderBattleLogItemRender> _renders = new List<MagicLadderBattleLogItemRender>();
	/// <summary>
	/// Shared by tab display and red-point counting. Both clear it and refill it from their own
	/// reply.
	/// </summary>
	private List<MagicLadderBattleLogItemRender.MagicLadderBattleLogItemRenderData> _logList = new List<MagicLadderBattleLogItemRender.MagicLadderBattleLogItemRenderData>();

	/// <summary>
	/// Server replies are routed through these events so that, once RemoveEventHandler runs, a late
	/// reply finds no subscriber and is dropped.
	/// </summary>
	private event Action<object> tabSelctedEvent;
	private event Action<object, int> updateRedPointEvent;

	public override void OnOpen(UI.UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		_tempalte.SetActive(false);

		AddEventHandler();
		// While the ladder is closed, a toast is shown and no red-point requests are sent.
		if (MagicLadderManager.Instance.IsClosePushed)
		{
			UI.UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"));
			return;
		}
		// One summary request per defence result: 0 for losses and 1 for wins.
		UpdateLogRedPoint((int)LogType.DefendFailed);
		UpdateLogRedPoint((int)LogType.DefendSuceess);

	}

	public override void OnShow(UI.UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		UpdateUI();
	}

	public override void OnHide(UI.UIControler.UIParameter orgParam = null)
	{
		base.OnHide(orgParam);
		// Clears the selection; OnTabSelected ignores -1.
		_uiButtonBar.SelectedIndex = -1;
	}

	public override void OnClose(UI.UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		RemoveEventHandler();

		_disposed = true;
		ClearData();
	}

	private void AddEventHandler()
	{
		_uiButtonBar.OnSelectedHandler += OnTabSelected;
		MessageHub.inst.GetPortByAction("magicEnergyLadder:clearRevengeCDByGold").AddEvent(OnBuyGoldCallback);
		MessageHub.inst.GetPortByAction("magicEnergyLadder:getBattleDetailedReport").AddEvent(OnGetWarReportCallback);
		RequestManager.inst.WithOutPopupEvent += OnServerExeptionHandler;
		tabSelctedEvent += OnTabSelectedEventHanler;
		updateRedPointEvent += OnUpdateRedPointEventHandler;

	}

	private void RemoveEventHandler()
	{
		_uiButtonBar.OnSelectedHandler -= OnTabSelected;
		MessageHub.inst.GetPortByAction("magicEnergyLadder:clearRevengeCDByGold").RemoveEvent(OnBuyGoldCallback);
		MessageHub.inst.GetPortByAction("magicEnergyLadder:getBattleDetailedReport").RemoveEvent(OnGetWarReportCallback);
		RequestManager.inst.WithOutPopupEvent -= OnServerExeptionHandler;
		tabSelctedEvent -= OnTabSelectedEventHanler;
		updateRedPointEvent -= OnUpdateRedPointEventHandler;
	}

	private void OnBuyGoldCallback(object data)
	{
		// Reloads the failed-defence tab after the revenge cooldown is bought with gold.
		OnTabSelected((int)LogType.DefendFailed);
	}

	private void OnGetBattleLogCallback(object data)
	{
		if (data != null)
		{
			Decode(data as Hashtable);
		}
	}

	private void OnServerExeptionHandler(long errorNum)
	{
		// Shows an expiry toast, then asks again for the current tab's summary so that the list is
		// rebuilt.
		if (errorNum == ERRNO_MAGIC_ENERGY_LADDER_REPORT_NOT_FOUND)
		{
            UI.UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_mail_expired"), null);
			OnTabSelected((int)_currentLogSelected);
		}
	}

	private void OnTabSelected(int index)
	{
		if(index == -1) return;
		if (MagicLadderManager.Instance.IsClosePushed)
		{
			UI.UIManager.inst.toast.Show(Utils.XLAT("toast_magic_tower_close"),null);
			return;
		}
        // Stored before the request is sent, so the reply and any later report or error are
        // handled under this tab.
        _currentLogSelected = (LogType)index;

		Hashtable request = new Hashtable();
		// Request per tab: 0 gives attacker 0, win 0; 1 gives attacker 0, win 1; 2 gives attacker
		// 1 with no win filter.
		if (index == (int)LogType.DefendFailed)
		{
			request["attacker"] = 0;
			request["win"] = 0;
			_failedRedPoint.gameObject.SetActive(false);

            MagicLadderManager.Instance.FireFailedLogViewdEvent();
		}
		else if (index == (int)LogType.DefendSuceess)
		{
			request["attacker"] = 0;
			request["win"] = 1;
			_successRedPoint.gameObject.SetActive(false);
		}
		else
		{
			request["attacker"] = 1;
		}
		// The callback raises tabSelctedEvent only when the request succeeded, data is non-null
		// and the popup is still subscribed.
		MessageHub.inst.GetPortByAction("magicEnergyLadder:getBattleSummary").SendRequest(request, (bool ret, object data) =>
		{
			if (ret && data != null && tabSelctedEvent != null)
			{
				tabSelctedEvent(data);
			}
		});
	}
	
	private void RefreshLogTabSelected(LogType type)
	{
		// Destroys the old rows first so they do not pile up with the new ones in the grid.
		ClearData();
		for(int i = 0; i < _logList.Count; i++)
		{
			GameObject go = GameObject.Instantiate(_tempalte);
			go.transform.parent = _grid.transform;
			go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
			go.SetActive(true);
            MagicLadderBattleLogItemRender render = go.GetComponent<MagicLadderBattleLogItemRender>();
			render.CloseLogPopupEvent += OnCloseBtnClicked;
            render.ViewReportEvent += ViewPortEventHandler;
			// Stamps each log with the tab it is shown under, before FeedData hands it to the row.
			_logList[i].logType = type;
			render.FeedData(_logList[i]);
			_renders.Add(render);
            
		}
		_grid.Reposition();
		_scrollView.ResetPosition();
        // With no logs, a localized empty-list tip replaces the grid.
        if (_logList.Count <= 0)
		{
			_noLogTip.gameObject.SetActive(true);
			_noLogTip.text = Utils.XLAT("event_magic_tower_no_log");
		}
		else
		{
			_noLogTip.gameObject.SetActive(false);
		}
	}

	private void ViewPortEventHandler(Hashtable obj)
	{
		if (obj != null)
		{
			MessageHub.inst.GetPortByAction("magicEnergyLadder:getBattleDetailedReport").SendRequest(obj);
		}
	}

	private void OnGetWarReportCallback(object obj)
	{
		MagicLadderWarReportPopup.ReportType type;
		// Only the robbery tab opens the report as a robbery; both defence tabs use Defend.
		if (_currentLogSelected == LogType.Rob)
		{
			type = MagicLadderWarReportPopup.ReportType.Rob;
		}
		else
		{
		    type = MagicLadderWarReportPopup.ReportType.Defend;
		}
		MagicLadderManager.Instance.DecodeBattleLog(obj as Hashtable, type);
		MagicLadderManager.Instance.OpenWarReport(true);
	}

	private void UpdateUI()
	{
		// Each show starts on the failed-defence tab.
		_uiButtonBar.SelectedIndex = (int)LogType.DefendFailed;
	}

	/// <summary>
	/// 关闭按钮
	/// </summary>
	public void OnCloseBtnClicked()
	{
		UI.UIManager.inst.BackToPreDlg();
	}

	/// <summary>
	/// 解析log信息
	/// </summary>
	/// <param name="table"></param>
	private void Decode(Hashtable table)
	{
		if (table != null)
		{
            // Losses under key "0" are added first, then wins under "1". The list is then sorted
            // newest first.
            _logList.Clear();
		    DecodeLogDetails(table, "0");
            DecodeLogDetails(table, "1");
			_logList.Sort(CompareByTime);
            RefreshLogTabSelected(_currentLogSelected);
		    // The newest logTime seen on a defence tab is saved per user, so that red points only
		    // count newer logs. The robbery tab saves nothing.
		    if (_currentLogSelected == LogType.DefendFailed)
		    {
		        _logList.Sort(CompareByTime);
                if (_logList.Count > 0)
                {
                    PlayerPrefsEx.SetStringByUid(MagicLadderManager.Instance.LAST_VIEWED_FAILED_LOG_TIME_KEY, _logList[0].logTime.ToString());
                    PlayerPrefsEx.Save();
                }
            }
            else if (_currentLogSelected == LogType.DefendSuceess)
            {
                if (_logList.Count > 0)
                {
                    PlayerPrefsEx.SetStringByUid(MagicLadderManager.Instance.LAST_VIEWED_SUCCESS_LOG_TIME_KEY, _logList[0].logTime.ToString());
                    PlayerPrefsEx.Save();
                }
            }
		}
	}

	private void DecodeLogDetails(Hashtable table, string key)
	{
		if (table.ContainsKey(key))
		{
			// The array under the key is read as an ArrayList; isWin comes from the key, "1"
			// meaning a win.
			ArrayList log = table[key] as ArrayList;
			for (int i = 0; i < log.Count; i++)
			{
				MagicLadderBattleLogItemRender.MagicLadderBattleLogItemRenderData data = new MagicLadderBattleLogItemRender.MagicLadderBattleLogItemRenderData();
				Hashtable hashData = log[i] as Hashtable;
				data.isWin = key == "1" ? true : false;
				MagicLadderManager.Instance.DecodeLogDatas(hashData, data);
				_logList.Add(data);
			}
		}
	}

	private int CompareByTime(MagicLadderBattleLogItemRender.MagicLadderBattleLogItemRenderData a, MagicLadderBattleLogItemRender.MagicLadderBattleLogItemRenderData b)
	{
		// Sorts in descending order, so a log at time 200 comes before one at time 100.
		return b.logTime.CompareTo(a.logTime);
	}
    
	/// <summary>
	/// 对log进行排序
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	private int CompareLogs(MagicLadderBattleLogItemRender.MagicLadderBattleLogItemRenderData a, MagicLadderBattleLogItemRender.MagicLadderBattleLogItemRenderData b)
	{
        if(_currentLogSelected == LogType.Rob || _currentLogSelected == LogType.DefendSuceess)
        {
            return CompareByTime(a, b);
        }
		return  a.GetPriority().CompareTo(b.GetPriority());
	}

	/// <summary>
	/// 需要新展示的log数量
	/// </summary>
	/// <param name="lastLogTime"></param>
	/// <returns></returns>
	private int GetNewLogCount(long lastLogTime)
	{
		// Counts the logs strictly newer than lastLogTime. With times 100, 200 and 300 and a saved
		// 150, the count is 2.
		int count = 0;
		for (int i = 0; i < _logList.Count; i++)
		{
			if (_logList[i].logTime > lastLogTime)
			{
				count++;
			}
		}
		return count;
	}

	private void OnTabSelectedEventHanler(object data)
	{
		if (data != null)
		{
			Decode(data as Hashtable);
			RefreshLogTabSelected(_currentLogSelected);
		}
	}

	private void OnUpdateRedPointEventHandler(object data, int logType)
	{
		if(data != null)
		{
			Hashtable table = data as Hashtable;		
			// Refills the shared list with only this result's logs before counting.
			_logList.Clear();
			DecodeLogDetails(table, logType.ToString());
		    string str = logType == 1 ? PlayerPrefsEx.GetStringByUid(MagicLadderManager.Instance.LAST_VIEWED_SUCCESS_LOG_TIME_KEY) : PlayerPrefsEx.GetStringByUid(MagicLadderManager.Instance.LAST_VIEWED_FAILED_LOG_TIME_KEY);
			long lastLogTime;
			// A missing or unparsable saved time leaves lastLogTime at 0, so every log with a
			// positive time counts as new.
			long.TryParse(str, out lastLogTime);

			int newLogCount = GetNewLogCount(lastLogTime);
			if (newLogCount > 0)
			{
				// The success tab only shows its dot; the failed tab also shows the number of new
				// logs.
				if (logType == 1)
				{
					_successRedPoint.gameObject.SetActive(true);
				}
				else
				{
					_failedRedPoint.text = newLogCount.ToString();
					_failedRedPoint.gameObject.SetActive(true);
				}
			}
			else
			{
				if (logType == 1)
				{
					_successRedPoint.gameObject.SetActive(false);
				}
				else
				{
					_failedRedPoint.gameObject.SetActive(false);
				}
			}
		}
	}

	private void UpdateLogRedPoint(int logType)
	{
		Hashtable request = new Hashtable();
		request["attacker"] = 0;
		// logType becomes the win filter, so 0 asks for losses and 1 for wins; logType is passed
		// on to the handler with the reply.
		request["win"] = logType;
		MessageHub.inst.GetPortByAction("magicEnergyLadder:getBattleSummary").SendRequest(request, (bool ret, object data) =>
		{
			if (ret && data!=null && updateRedPointEvent != null)
			{
				updateRedPointEvent(data, logType);
			}
		});
	}

	private void ClearData()
	{
		// Each row is unparented, hidden, unhooked from this popup, disposed and then destroyed.
		for(int i = 0; i< _renders.Count; i++)
		{
			_renders[i].transform.parent = null;
			_renders[i].gameObject.SetActive(false);
			_renders[i].CloseLogPopupEvent -= OnCloseBtnClicked;
            _renders[i].ViewReportEvent -= ViewPortEventHandler;
			_renders[i].Dispose();
			Destroy(_renders[i].gameObject);
		}
		_renders.Clear();
	}
}
