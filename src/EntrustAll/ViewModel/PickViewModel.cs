/*
 * A view model for picking up (delisting) listed hang orders: it queries the opposite-side hang
 * orders for the current stock and price, turns the rows into HangTradeModel items the user can
 * check, and submits one hang entrust per checked order. Quote pushes (UpdatePirce, MsgHandle) and
 * changes to price, account or stock code all lead into GetMaxEntrust and GetDelistData, whose
 * asynchronous callbacks set MaxAmount, MaxDelistAmount, MaxPickAmount and LstHang. DealDt stores
 * the list total in MaxDelistAmount before it requests the max entrust, so CallbackMaxEmtrust
 * computes MaxPickAmount from the fresh total. LoadPage subscribes to quote events and UnLoadPage
 * removes the same handlers, so the two calls must be paired.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using COM.Model;
using COM.T2;
using COM.TradeCore;
using COM.XmlOperate;
using DB.Database;
using EIRT.Controls;
using EIRT.Controls.BizHelper;
using EIRT.Controls.Converter;
using EIRT.Controls.Dialog.Model;
using EIRT.Controls.ViewModel;
using Erit.SpotSale.T2;
using Eirt.Trade.HangCtrl;
using Eirt.Trade.HangT2;
using Hundsun.Framework.H5Common;
using HSUCF.Communication;
using HSUCF.WPF.Controls;
using HSUCF.WPF.Core;

namespace EntrustAll.ViewModel
{
	internal partial class PickViewModel : HangEntrustViewModel
	{
		/// <summary>
		/// Registers the instance with GlobalData's update list and starts with the global trade
		/// account list, with following turned off.
		/// </summary>
		public PickViewModel()
		{
			base.IsFollow = false;
			GlobalData.RegesitorUpdateVm(this);
			base.LstAccount = GlobalData.LstTradeAccout;
		}

		/// <summary>
		/// False while more than one hang row is checked, because setAmountEnabled then locks
		/// Amount to the sum of the checked rows.
		/// </summary>
		public bool CanModAmount
		{
			get => canModAmount;
			set
			{
				if (canModAmount != value)
				{
					canModAmount = value;
					base.OnPropertyChanged("CanModAmount");
				}
			}
		}

		/// <summary>
		/// Total remaining hang amount, in hands, across the last queried list, written by DealDt
		/// and reset to 0 when a query fails or returns no rows.
		/// </summary>
		public long MaxDelistAmount
		{
			get => maxDelistAmount;
			set
			{
				if (maxDelistAmount != value)
				{
					maxDelistAmount = value;
					base.OnPropertyChanged("MaxDelistAmount");
				}
			}
		}

		/// <summary>
		/// The smaller of MaxAmount and MaxDelistAmount, set in CallbackMaxEmtrust; for example,
		/// MaxAmount 30 and a delist total of 50 give 30.
		/// </summary>
		public long MaxPickAmount
		{
			get => maxPickAmount;
			set
			{
				if (maxPickAmount != value)
				{
					maxPickAmount = value;
					base.OnPropertyChanged("MaxPickAmount");
				}
			}
		}

		/// <summary>
		/// Side of the pick, "1" or "2"; it sets the side that is queried, the quote price used,
		/// the max-entrust column read and the verb in the confirmation message.
		/// </summary>
		public string EntrustBS { get; set; }

		public int SumAmount
		{
			get => sumAmount;
		}

		public ObservableCollection<HangTradeModel> LstHang
		{
			get => lstHang;
			set
			{
				if (lstHang == value)
				{
					return;
				}
				lstHang = value;
				base.OnPropertyChanged("LstHang");
			}
		}

		/// <summary>
		/// Requests the hang orders of the opposite side at the current Price: "1" queries side
		/// "2", and any other value queries side "1". The time range is zeroed on each call, and
		/// the account selection is kept when it is still in the global list, otherwise it falls
		/// back to the first account or null. The rows arrive later in CallbackHangTrade; if the
		/// request cannot be sent, the list and all amounts are cleared at once.
		/// </summary>
		public void GetDelistData()
		{
			startTime = 0;
			endTime = 0;
			string tarBS = "";
			if (EntrustBS == "1")
			{
				tarBS = "2";
			}
			else
			{
				tarBS = "1";
			}
			base.LstAccount = GlobalData.LstTradeAccout;
			if (base.LstAccount.Count > 0)
			{
				base.SelectAccount = base.LstAccount.Contains(base.SelectAccount) ? base.SelectAccount : base.LstAccount[0];
			}
			else
			{
				base.SelectAccount = null;
			}
			// Passes a null product code when no stock has been resolved yet.
			if (!Eirt.Trade.HangT2.T2Func.QueryHangList(curStock?.ProdCode, Price, tarBS, 0, startTime, endTime, CallbackHangTrade))
			{
				LstHang = null;
				MaxDelistAmount = 0L;
				base.Amount = 0;
				MaxPickAmount = 0L;
			}
		}

		/// <summary>
		/// Rebuilds the list while keeping checked rows, matched by TargetOrderNo. Example: rows A
		/// and B were checked and the new result holds A with 10 hands and C, so only A is checked
		/// again, preSum is 10, and Amount becomes 10. With one previous check, Amount is the
		/// smaller of the user's former Amount and that row's new amount, so 7 against 10 stays 7.
		/// </summary>
		private void CallbackHangTrade(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
		{
			if (dataTable == null || dataTable.Rows.Count <= 0)
			{
				LstHang = null;
				MaxDelistAmount = 0L;
				base.Amount = 0;
				MaxPickAmount = 0L;
			}
			else
			{
				int preAmount = base.Amount;
				ObservableCollection<HangTradeModel> lst = LstHang;
				List<string> preChecks = new List<string>();
				if (lst != null)
				{
					foreach (HangTradeModel preCheck in lst)
					{
						if (preCheck.IsCheck)
						{
							preChecks.Add(preCheck.TargetOrderNo);
						}
					}
				}
				ObservableCollection<HangTradeModel> holdLst = DealDt(dataTable, true);
				int preSum = 0;
				if (preChecks.Count > 0)
				{
					HangTradeModel model = null;
					foreach (string no in preChecks)
					{
						model = holdLst.FirstOrDefault((HangTradeModel a) => a.TargetOrderNo == no);
						if (model != null)
						{
							model.IsCheck = true;
							preSum += model.HangAmount;
						}
					}
				}
				// The count is of previous selections, not of rows found again, so a single
				// earlier check keeps the edited amount even if the row is gone, and preSum is
				// then 0.
				if (preChecks.Count == 1)
				{
					base.Amount = Math.Min(preAmount, preSum);
				}
				else
				{
					base.Amount = preSum;
				}
				LstHang = holdLst;
				// Signals "2" when selections were carried over and "1" otherwise; nothing happens
				// when no delegate is attached.
				setCurFoucus?.Invoke(preChecks.Count > 0 ? "2" : "1");
			}
		}

		/// <summary>
		/// Converts query rows into models. The market id comes from the first row, so the caller
		/// must pass at least one row; it switches the account list first. The column-name map is
		/// built once and cached in dic. Each amount is the hang amount minus business_amount,
		/// divided by shares per hand and floored at 0: 1000 minus 200 with 100 per hand gives 8.
		/// </summary>
		private ObservableCollection<HangTradeModel> DealDt(System.Data.DataTable dt, bool initSum = true)
		{
			string marketID = dt.GetColStringValue(dt.Rows[0], "market_id");
			ChangeMarketID(marketID);
			ObservableCollection<HangTradeModel> holdLst = new ObservableCollection<HangTradeModel>();
			if (dic == null)
			{
				dic = FormatterHelper.GetT2OutParaDic(Eirt.Trade.HangT2.T2FuncCons.QueryHangList, "dgvHangTradeList", new List<string>
				{
					"HangDate",
					"StockCode",
					"StockName",
					"TargetName",
					"HangAmount",
					"HangPrice",
					"TradeAccount",
					"EntrustNO"
				});
			}
			// With initSum false the total would start from maxEntrustAmount[1]; the only call
			// shown passes true.
			sumAmount = (initSum ? 0 : maxEntrustAmount[1]);
			int delistAmount = 0;
			int hangAmount = 0;
			// Stays at 1 when SharesPerHand is 0 or 1, so the division below never divides by
			// zero.
			int perHand = 1;
			if (curStock.SharesPerHand > 1)
			{
				perHand = curStock.SharesPerHand;
			}
			foreach (System.Data.DataRow row in dt.Rows)
			{
				HangTradeModel model = new HangTradeModel();
				// Gives each row a delegate to setAmountEnabled, the method that recomputes Amount
				// from the checked rows.
				model.SetAmountEnabled = new Action(setAmountEnabled);
				model.EntrustNO = dt.GetColStringValue(row, "entrust_no");
				model.HangDate = dt.GetColStringValue(row, dic["HangDate"]).DealTime();
				model.StockCode = dt.GetColStringValue(row, dic["StockCode"]);
				model.StockName = dt.GetColStringValue(row, dic["StockName"]);
				model.TargetName = dt.GetColStringValue(row, dic["TargetName"]);
				if (GlobalData.IsHideSecdName)
				{
					// Masks the second character of the name: "ABCD" becomes "A*CD".
					string other = model.TargetName.Substring(2);
					model.TargetName = model.TargetName.Substring(0, 1) + "*" + other;
				}
				model.HangAmount = dt.GetColIntValue(row, dic["HangAmount"], 0, false);
				if (dt.Columns.Contains("business_amount"))
				{
					hangAmount = Convert.ToInt32(row["business_amount"]);
				}
				model.HangAmount = (model.HangAmount - hangAmount) / perHand;
				if (model.HangAmount < 0)
				{
					model.HangAmount = 0;
				}
				sumAmount += model.HangAmount;
				model.HangPrice = dt.GetColDecimalValue(row, dic["HangPrice"]);
				// The service returns prices scaled by 100, so 12345 becomes 123.45.
				model.HangPrice /= 100m;
				model.TradeAccount = dt.GetColStringValue(row, "trade_account");
				model.MarketID = dt.GetColStringValue(row, "market_id");
				model.TargetOrderNo = dt.GetColStringValue(row, "entrust_no");
				if (delistAmount > 0)
				{
					int leftAmount = delistAmount - model.HangAmount;
					if (leftAmount > 0)
					{
						model.DelistAmount = model.HangAmount;
					}
					else
					{
						model.DelistAmount = delistAmount;
					}
					delistAmount = leftAmount;
				}
				holdLst.Add(model);
			}
			// Published before GetMaxEntrust so that its callback computes MaxPickAmount from this
			// total.
			MaxDelistAmount = sumAmount;
			GetMaxEntrust(base.StockCode, base.SelectAccount.TradeAccount, Price);
			return holdLst;
		}

		/// <summary>
		/// Recomputes Amount from the checked rows. With two or more checked, Amount is fixed to
		/// their sum and cannot be edited. With one or none, Amount is the smaller of MaxAmount and
		/// the sum: one row of 50 with MaxAmount 30 gives 30, and no row gives 0.
		/// </summary>
		private void setAmountEnabled()
		{
			int count = 0;
			int sumAmount = 0;
			foreach (HangTradeModel model in LstHang)
			{
				if (model.IsCheck)
				{
					sumAmount += model.HangAmount;
					count++;
				}
			}
			if (count > 1)
			{
				CanModAmount = false;
				base.Amount = sumAmount;
			}
			else
			{
				CanModAmount = true;
				base.Amount = Math.Min(base.MaxAmount, sumAmount);
			}
		}

		/// <summary>
		/// Swaps in the accounts of the given market, keeping the current account if it is listed,
		/// else the first one, else null. The selection is queued on the application dispatcher, so
		/// it takes effect after the current work on the UI thread. An empty id leaves everything
		/// unchanged.
		/// </summary>
		private void ChangeMarketID(string marketID)
		{
			if (!string.IsNullOrEmpty(marketID))
			{
				base.LstAccount = GlobalData.GetMarketTradeAccount(marketID);
				TradeAccountModel tmp = base.LstAccount.Contains(base.SelectAccount) ? base.SelectAccount : ((base.LstAccount.Count > 0) ? base.LstAccount[0] : null);
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					base.SelectAccount = tmp;
				}));
			}
		}

		/// <summary>
		/// Checks in order: above MaxAmount (only when that setting is on), not positive, then
		/// below minAmount. After a failed goods lookup minAmount is 0, so any positive amount
		/// passes the last check.
		/// </summary>
		public override bool CheckAmount(ref string result)
		{
			if (HangSettings.IsCheckMaxAmount && base.Amount > base.MaxAmount)
			{
				result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "AmountGTMax"), base.MaxAmount);
				return false;
			}
			else
			{
				if (base.Amount <= 0)
				{
					result = IniOperate.GetContentStr(CNResource.LstTipBase, "AmountLT0");
					return false;
				}
				else
				{
					if (base.Amount < minAmount)
					{
						result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "AmountLTMin"), base.Amount, minAmount);
						return false;
					}
					else
					{
						return true;
					}
				}
			}
		}

		/// <summary>
		/// Price must be positive; with price checking on, it must also lie within [DownPrice,
		/// UpPrice] and, when trading at the sell-one price, must not exceed the sell-one price
		/// from the five-level view.
		/// </summary>
		public override bool CheckPrice(ref string result)
		{
			if (Price <= 0m)
			{
				result = IniOperate.GetContentStr(CNResource.LstTipBase, "PriceLT0");
				return false;
			}
			else
			{
				if (HangSettings.IsCheckPrice)
				{
					if (Price > base.UpPrice || Price < base.DownPrice)
					{
						result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "UpDownPriceNotRight"), base.DownPrice, base.UpPrice);
						return false;
					}
					if (GlobalData.IsTradeGetOnePrice)
					{
						decimal sell1Price = FivePostionViewModel.GetInstance().GetSellOnePrice();
						if (Price > sell1Price)
						{
							result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "PriceGTSell1"), sell1Price);
							return false;
						}
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Submits one entrust for the whole Amount without a target order and stores the outcome
		/// in isOK; a no-name setting selects property "2", otherwise "1".
		/// </summary>
		public override bool SendEntrust(out string result)
		{
			string entrustProp = IsNoName ? "2" : "1";
			int entrustNo;
			this.isOK = Eirt.Trade.HangT2.T2Func.SubmitHangEntrust(base.SelectAccount.TradeAccount, base.StockCode, base.Amount, Price, "1", "2", entrustProp, string.Empty, string.Empty, out result, out entrustNo);
			return this.isOK;
		}

		/// <summary>
		/// Counts the checked rows, then refuses when there are none or MaxAmount is 0. With a
		/// single row, Amount must not exceed MaxAmount. After confirmation it sends one entrust
		/// per checked row, collects each failure with its entrust number into one message, and
		/// logs and shows any exception.
		/// </summary>
		protected override void SubmitTrade(object obj)
		{
			string entrustProp = IsNoName ? "2" : "1";
			int entrustno = 0;
			string result = "";
			int selectCount = 0;
			if (LstHang != null)
			{
				try
				{
					foreach (HangTradeModel model in LstHang)
					{
						if (model.IsCheck)
						{
							selectCount++;
						}
					}
					if (selectCount == 0)
					{
						HsMessageBox.Show(Application.Current.MainWindow, "未选择挂单数据。", EirtConfig.MsgInfo, MessageBoxButton.OK);
					}
					else
					{
						if (base.MaxAmount == 0)
						{
							HsMessageBox.Show(Application.Current.MainWindow, "最大可摘单量必须 >0才能摘单。", EirtConfig.MsgInfo, MessageBoxButton.OK);
						}
						else
						{
							// The loop only finds the first checked row; the comparison itself
							// does not depend on that row.
							if (selectCount == 1)
							{
								foreach (HangTradeModel model2 in LstHang)
								{
									if (model2.IsCheck)
									{
										if (base.Amount > base.MaxAmount)
										{
											HsMessageBox.Show(Application.Current.MainWindow, "摘单数量必须 <= 最大可摘单量", EirtConfig.MsgInfo, MessageBoxButton.OK);
											return;
										}
										break;
									}
								}
							}
							string msgError = "";
							int errorCount = 0;
							string confirmMsg = string.Format(GetMsg(), selectCount);
							if (MessageBoxResult.Yes == HsMessageBox.Show(Application.Current.MainWindow, confirmMsg, EirtConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes))
							{
								foreach (HangTradeModel model3 in LstHang)
								{
									if (model3.IsCheck)
									{
										int thisAmount = 0;
										// One row uses the editable Amount; several rows each take
										// their full remaining HangAmount, matching the sum that
										// setAmountEnabled locked into Amount.
										if (selectCount == 1)
										{
											thisAmount = base.Amount;
										}
										else
										{
											thisAmount = model3.HangAmount;
										}
										// The row's entrust number and trade account identify the
										// hang order being picked.
										if (!Eirt.Trade.HangT2.T2Func.SubmitHangEntrust(base.SelectAccount.TradeAccount, base.StockCode, thisAmount, Price, EntrustBS, "2", entrustProp, model3.EntrustNO, model3.TradeAccount, out result, out entrustno))
										{
											errorCount++;
											msgError = msgError + "单号【" + model3.EntrustNO + "】摘单失败：" + result + "\r\n";
										}
									}
								}
								if (errorCount > 0)
								{
									HsMessageBox.Show(Application.Current.MainWindow, msgError, EirtConfig.MsgInfo, MessageBoxButton.OK);
								}
								else
								{
									HsMessageBox.Show(Application.Current.MainWindow, "摘单成功！", EirtConfig.MsgInfo, MessageBoxButton.OK);
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					UcfContext.LogInfo("PickViewModael-SubmitTrade:" + ex.Message, null);
					HsMessageBox.Show(Application.Current.MainWindow, "摘单失败：" + ex.Message, EirtConfig.MsgInfo, MessageBoxButton.OK);
				}
			}
		}

		/// <summary>
		/// Created on first use; parameter 1 selects all rows, 0 clears them and 10 inverts them.
		/// </summary>
		public UserCommand SelectCmd
		{
			get
			{
				if (selectCmd == null)
				{
					selectCmd = new UserCommand(SelectCancel);
				}
				return selectCmd;
			}
		}

		/// <summary>
		/// Created on first use; MultiHangTrade only shows a message while the screen is locked.
		/// </summary>
		public UserCommand CmdMultiHangTrade
		{
			get
			{
				if (cmdMultiHangTrade == null)
				{
					cmdMultiHangTrade = new UserCommand(MultiHangTrade);
				}
				return cmdMultiHangTrade;
			}
		}

		private UserCommand CmdMultiTrade
		{
			get
			{
				if (cmdMultiTrade == null)
				{
					cmdMultiTrade = new UserCommand(MultiTrade);
				}
				return cmdMultiTrade;
			}
		}

		private void MultiHangTrade(object obj)
		{
			if (LoadingHelper.IsLock)
			{
				HsMessageBox.Show(Application.Current.MainWindow, "锁屏状态不能执行摘单", EirtConfig.MsgInfo, MessageBoxButton.OK);
			}
		}

		private void SelectCancel(object obj)
		{
			if (obj != null)
			{
				// Other parameter values, a null parameter or an empty list leave the checks
				// unchanged.
				if (lstHang != null && lstHang.Count >= 1)
				{
					switch (Convert.ToInt32(obj))
					{
						case 1:
							SelectAll();
							break;
						case 0:
							UnSelectAll();
							break;
						case 10:
							ReverseAll();
							break;
					}
				}
			}
		}

		private void UnSelectAll()
		{
			foreach (HangTradeModel model in lstHang)
			{
				model.IsCheck = false;
			}
		}

		private void ReverseAll()
		{
			foreach (HangTradeModel model in lstHang)
			{
				model.IsCheck = !model.IsCheck;
			}
		}

		private void SelectAll()
		{
			foreach (HangTradeModel model in lstHang)
			{
				model.IsCheck = true;
			}
		}

		/// <summary>
		/// Follows the quoted stock only when quote linking is on and the code is not locked; a
		/// null stock clears the code. Side "1" takes the sell price and side "2" the buy price.
		/// </summary>
		protected void MsgHandle(Stock value, EventArgs args)
		{
			if (HangSettings.IsLinkHq)
			{
				if (!LockCode)
				{
					if (value == null)
					{
						base.StockCode = string.Empty;
					}
					else
					{
						base.StockCode = value.ProdCode;
					}
					if (value != null)
					{
						if (EntrustBS == "1")
						{
							Price = value.SellPic;
						}
						else
						{
							if (EntrustBS == "2")
							{
								Price = value.BuyPic;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the confirmation text from tip entries, with the verb chosen by EntrustBS, filled
		/// with code, name, account, price and amount. SubmitTrade applies a second string.Format
		/// to the result with the selected count.
		/// </summary>
		public override string GetMsg()
		{
			string op = "";
			if (EntrustBS == "1")
			{
				op = "买入";
			}
			else
			{
				if (EntrustBS == "2")
				{
					op = "卖出";
				}
			}
			List<Tuple<string, string>> lstTip = IniOperate.GetPagePartList(enumBizType.Other, "Buy");
			strInfo = PriceHelper.LinkString(new string[]
			{
				IniOperate.GetContentStr(lstTip, op),
				IniOperate.GetContentStr(lstTip, "Code"),
				IniOperate.GetContentStr(lstTip, "Name"),
				IniOperate.GetContentStr(lstTip, "Account"),
				IniOperate.GetContentStr(lstTip, "Price"),
				IniOperate.GetContentStr(lstTip, "Amount"),
				IniOperate.GetContentStr(lstTip, "你勾选了{0}条记录，确认要摘单吗？")
			});
			string info = "确认要" + op + "摘牌吗？";
			return string.Format(strInfo + info,
				base.StockCode,
				base.StockName,
				base.SelectAccount.TradeAccount,
				Price,
				base.Amount);
		}

		/// <summary>
		/// The market refresh runs only once, guarded by IsLatest. It then subscribes to quote
		/// pushes, applies the current quote stock, subscribes to quotes, resets the five-level
		/// view when there is no code, seeds Price from the quote side, requests balance and max
		/// entrust when an account is selected, and subscribes to quote stock changes.
		/// </summary>
		public override void LoadPage()
		{
			if (!IsLatest)
			{
				OnMarketIdChange(MaketId);
				IsLatest = true;
			}
			HQForTradeHelper.Instance.ReciveCurStock += new HQForTradeHelper.OnRecivedHq(UpdatePirce);
			OnDgIndexChange(DgIndex);
			MsgHandle(Database.QuoteStock, null);
			SubHQ(true);
			FivePostionViewModel.GetInstance().UpdataUI(null, 5);
			if (string.IsNullOrEmpty(base.StockCode))
			{
				FivePostionViewModel.GetInstance().InitFivePostion(false);
			}
			if (EntrustBS == "1")
			{
				if (Database.QuoteStock != null)
				{
					Price = Database.QuoteStock.SellPic;
				}
			}
			else
			{
				if (EntrustBS == "2")
				{
					if (Database.QuoteStock != null)
					{
						Price = Database.QuoteStock.BuyPic;
					}
				}
			}
			if (base.SelectAccount != null)
			{
				GetBalance(base.StockCode, base.SelectAccount.TradeAccount);
				GetMaxEntrust(base.StockCode, base.SelectAccount.TradeAccount, Price);
			}
			Database.OnQuoteStockChangeEvent += MsgHandle;
			IsNoName = GlobalData.IsHideName;
		}

		/// <summary>
		/// On a quote push, latestPrice falls back to the previous close when the last price is 0.
		/// Price is taken from the first ask for side "1" and the first bid for side "2", then the
		/// max entrust and the hang list are requested again. A null push clears the times, the
		/// prices and the delist total.
		/// </summary>
		protected void UpdatePirce(SpotData stock, bool isFirst)
		{
			UcfContext.LogInfo("五档分笔排查：UpdatePirce:time=" + stock?.dataTimeStamp + ",last=" + stock?.last, null);
			if (stock != null)
			{
				UpdataTimeAndFive(stock, isFirst);
				latestPrice = ((stock.last == 0m) ? stock.preClose : stock.last);
				if (EntrustBS == "1")
				{
					Price = stock.offerInfos[0].Price;
				}
				else
				{
					if (EntrustBS == "2")
					{
						Price = stock.bidInfos[0].Price;
					}
				}
				if (base.SelectAccount != null)
				{
					GetMaxEntrust(base.StockCode, base.SelectAccount.TradeAccount, Price);
				}
				GetDelistData();
			}
			else
			{
				LstTime = null;
				latestPrice = 0m;
				Price = 0m;
				MaxDelistAmount = 0L;
			}
		}

		/// <summary>
		/// Removes both handlers that LoadPage attached, so repeated loads do not stack handlers.
		/// </summary>
		public override void UnLoadPage()
		{
			Database.OnQuoteStockChangeEvent -= MsgHandle;
			HQForTradeHelper.Instance.ReciveCurStock -= UpdatePirce;
		}

		/// <summary>
		/// Calls SubHQ with false, unlike LoadPage, then reloads the grid, the balance and the hang
		/// list.
		/// </summary>
		public override void RefreshCurrent()
		{
			SubHQ(false);
			OnDgIndexChange(DgIndex);
			if (base.SelectAccount != null)
			{
				GetBalance(base.StockCode, base.SelectAccount.TradeAccount);
			}
			SetPriceFocus();
			GetDelistData();
		}

		/// <summary>
		/// The hang list is filtered by price, so both the max entrust and the list are requested
		/// again, but only when a code and an account are present.
		/// </summary>
		protected override void OnPriceChange(decimal value)
		{
			if (!string.IsNullOrEmpty(base.StockCode) && base.SelectAccount != null)
			{
				GetMaxEntrust(base.StockCode, base.SelectAccount.TradeAccount, Price);
				GetDelistData();
			}
		}

		protected override void OnSelectAccountChange(TradeAccountModel model)
		{
			if (model != null)
			{
				GetMaxEntrust(base.StockCode, model.TradeAccount, Price);
				GetDelistData();
			}
		}

		/// <summary>
		/// Resets Amount on every change. curStock reuses the quote stock when its code matches and
		/// otherwise looks the code up; the hang list is only requested when an account is
		/// selected.
		/// </summary>
		protected override void OnStockCodeChange(string code)
		{
			base.Amount = 0;
			if (string.IsNullOrEmpty(code))
			{
				ResetUIWhenCodeEmpty();
			}
			else
			{
				curStock = ((Database.QuoteStock == null) ? MarketHelper.GetStock(code) : ((Database.QuoteStock.ProdCode == code) ? Database.QuoteStock : MarketHelper.GetStock(code)));
				if (base.SelectAccount != null)
				{
					GetDelistData();
				}
				GetGoodInfo(code);
				SubHQ(true);
			}
		}

		/// <summary>
		/// Skips the request when the code or the account is an empty string. If the request cannot
		/// be sent, the cached table is cleared and MaxAmount drops to 0.
		/// </summary>
		protected void GetMaxEntrust(string code, string account, decimal price = 0m)
		{
			if (account != string.Empty && code != string.Empty)
			{
				if (!Erit.SpotSale.T2.T2Func.GetMaxEntrust(account, code, price, CallbackMaxEmtrust, ""))
				{
					T2Helper.ChangeCMDDateTable(Erit.SpotSale.T2.T2FuncCons.GetMaxEntrust, null);
					base.MaxAmount = 0;
				}
			}
		}

		/// <summary>
		/// Reads enable_buy_h for side "1" or enable_sell_h for side "2" from the first row; an
		/// empty table or a missing column leaves 0. Then MaxPickAmount is recomputed from the
		/// stored delist total.
		/// </summary>
		private void CallbackMaxEmtrust(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
		{
			int maxEntrust = 0;
			T2Helper.ChangeCMDDateTable(Erit.SpotSale.T2.T2FuncCons.GetMaxEntrust, dataTable);
			if (dataTable != null && dataTable.Rows.Count > 0)
			{
				if (EntrustBS == "1")
				{
					if (dataTable.Columns.Contains("enable_buy_h"))
					{
						maxEntrust = Convert.ToInt32(dataTable.Rows[0]["enable_buy_h"]);
					}
				}
				else
				{
					if (EntrustBS == "2")
					{
						if (dataTable.Columns.Contains("enable_sell_h"))
						{
							maxEntrust = Convert.ToInt32(dataTable.Rows[0]["enable_sell_h"]);
						}
					}
				}
			}
			base.MaxAmount = maxEntrust;
			MaxPickAmount = Math.Min(base.MaxAmount, maxDelistAmount);
		}

		/// <summary>
		/// On a failed request, the market id is cleared, the price step falls back to 1, the
		/// limits to 0 and the minimum amount to 0.
		/// </summary>
		private void GetGoodInfo(string code)
		{
			if (!Erit.SpotSale.T2.T2Func.GetGoodsInfo(code, CallbackGoodInfo, "10"))
			{
				MaketId = string.Empty;
				T2Helper.ChangeCMDDateTable(Erit.SpotSale.T2.T2FuncCons.QueryCanApply, null);
				base.StepPrice = 1m;
				base.UpPrice = 0m;
				base.DownPrice = 0m;
				minAmount = 0;
			}
		}

		/// <summary>
		/// On success it reads the name, exchange unit, market id, price step with its display
		/// format, price limits and minimum amount from the first row. On an empty result it
		/// applies the same defaults as a failed request and takes the name from the quote stock,
		/// or empty.
		/// </summary>
		private void CallbackGoodInfo(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
		{
			T2Helper.ChangeCMDDateTable(Erit.SpotSale.T2.T2FuncCons.QueryCanApply, dataTable);
			if (dataTable == null || dataTable.Rows.Count < 1)
			{
				MaketId = string.Empty;
				base.StepPrice = 1m;
				base.UpPrice = 0m;
				base.DownPrice = 0m;
				minAmount = 0;
				base.StockName = string.Empty;
				base.StockName = Database.QuoteStock?.ProdName ?? string.Empty;
			}
			else
			{
				System.Data.DataRow row = dataTable.Rows[0];
				base.StockName = dataTable.GetColStringValue(row, "goods_name");
				base.StepAmount = dataTable.GetColIntValue(row, "exchange_unit", 1, true);
				MaketId = dataTable.GetColStringValue(row, "market_id");
				base.StepPrice = Convert.ToDecimal(row["price_step_t"].ToString());
				base.FormatPrice = PriceHelper.GetDecimalFormat(base.StepPrice);
				base.UpPrice = Convert.ToDecimal(row["uplimited_price_t"].ToString());
				base.DownPrice = Convert.ToDecimal(row["downlimited_price_t"].ToString());
				minAmount = dataTable.GetColIntValue(row, "min_limit_amount_h", 1, true);
			}
		}

		private bool canModAmount;

		/// <summary>
		/// Called by CallbackHangTrade with "2" when earlier selections survive a refresh and "1"
		/// otherwise.
		/// </summary>
		public SetCurFoucusDelegate setCurFoucus;

		private long maxDelistAmount;

		private long maxPickAmount;

		private int sumAmount;

		private string strInfo;

		/// <summary>
		/// Index 1 is the starting total that DealDt uses when initSum is false.
		/// </summary>
		private int[] maxEntrustAmount = new int[2];

		private int minAmount;

		/// <summary>
		/// Zeroed before each hang query and passed as its time range, together with endTime.
		/// </summary>
		private int startTime;

		private int endTime;

		private ObservableCollection<HangTradeModel> lstHang;

		/// <summary>
		/// Map from grid column names to service field names, built on the first DealDt call and
		/// reused afterwards.
		/// </summary>
		private Dictionary<string, string> dic;

		private UserCommand submitTradeCmd;

		private UserCommand selectCmd;

		private UserCommand cmdMultiHangTrade;

		private UserCommand cmdMultiTrade;

		private RelayCommand refreshCmd;
	}
}
