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
		public PickViewModel()
		{
			base.IsFollow = false;
			GlobalData.RegesitorUpdateVm(this);
			base.LstAccount = GlobalData.LstTradeAccout;
		}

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
			bool flag = !Eirt.Trade.HangT2.T2Func.QueryHangList(curStock?.ProdCode, Price, tarBS, 0, startTime, endTime, CallbackHangTrade);
			if (flag)
			{
				LstHang = null;
				MaxDelistAmount = 0L;
				base.Amount = 0;
				MaxPickAmount = 0L;
			}
		}

		private void CallbackHangTrade(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
		{
			bool flag = dataTable == null || dataTable.Rows.Count <= 0;
			if (flag)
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
						bool isCheck = preCheck.IsCheck;
						if (isCheck)
						{
							preChecks.Add(preCheck.TargetOrderNo);
						}
					}
				}
				ObservableCollection<HangTradeModel> holdLst = DealDt(dataTable, true);
				int preSum = 0;
				bool flag2 = preChecks.Count > 0;
				if (flag2)
				{
					HangTradeModel model = null;
					foreach (string no in preChecks)
					{
						model = holdLst.FirstOrDefault((HangTradeModel a) => a.TargetOrderNo == no);
						bool flag3 = model != null;
						if (flag3)
						{
							model.IsCheck = true;
							preSum += model.HangAmount;
						}
					}
				}
				bool flag4 = preChecks.Count == 1;
				if (flag4)
				{
					base.Amount = Math.Min(preAmount, preSum);
				}
				else
				{
					base.Amount = preSum;
				}
				LstHang = holdLst;
				setCurFoucus?.Invoke(preChecks.Count > 0 ? "2" : "1");
			}
		}

		private ObservableCollection<HangTradeModel> DealDt(System.Data.DataTable dt, bool initSum = true)
		{
			string marketID = "";
			marketID = dt.GetColStringValue(dt.Rows[0], "market_id");
			ChangeMarketID(marketID);
			ObservableCollection<HangTradeModel> holdLst = new ObservableCollection<HangTradeModel>();
			bool flag = dic == null;
			if (flag)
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
			sumAmount = (initSum ? 0 : maxEntrustAmount[1]);
			int delistAmount = 0;
			int hangAmount = 0;
			int perHand = 1;
			bool flag2 = curStock.SharesPerHand > 1;
			if (flag2)
			{
				perHand = curStock.SharesPerHand;
			}
			foreach (System.Data.DataRow row in dt.Rows)
			{
				HangTradeModel model = new HangTradeModel();
				model.SetAmountEnabled = new Action(setAmountEnabled);
				model.EntrustNO = dt.GetColStringValue(row, "entrust_no");
				model.HangDate = dt.GetColStringValue(row, dic["HangDate"]).DealTime();
				model.StockCode = dt.GetColStringValue(row, dic["StockCode"]);
				model.StockName = dt.GetColStringValue(row, dic["StockName"]);
				model.TargetName = dt.GetColStringValue(row, dic["TargetName"]);
				bool isHideSecdName = GlobalData.IsHideSecdName;
				if (isHideSecdName)
				{
					string other = model.TargetName.Substring(2);
					model.TargetName = model.TargetName.Substring(0, 1) + "*" + other;
				}
				model.HangAmount = dt.GetColIntValue(row, dic["HangAmount"], 0, false);
				bool flag3 = dt.Columns.Contains("business_amount");
				if (flag3)
				{
					hangAmount = Convert.ToInt32(row["business_amount"]);
				}
				model.HangAmount = (model.HangAmount - hangAmount) / perHand;
				bool flag4 = model.HangAmount < 0;
				if (flag4)
				{
					model.HangAmount = 0;
				}
				sumAmount += model.HangAmount;
				model.HangPrice = dt.GetColDecimalValue(row, dic["HangPrice"]);
				model.HangPrice /= 100m;
				model.TradeAccount = dt.GetColStringValue(row, "trade_account");
				model.MarketID = dt.GetColStringValue(row, "market_id");
				model.TargetOrderNo = dt.GetColStringValue(row, "entrust_no");
				bool flag5 = delistAmount > 0;
				if (flag5)
				{
					int num = delistAmount - model.HangAmount;
					bool flag6 = num > 0;
					if (flag6)
					{
						model.DelistAmount = model.HangAmount;
					}
					else
					{
						model.DelistAmount = delistAmount;
					}
					delistAmount = num;
				}
				holdLst.Add(model);
			}
			MaxDelistAmount = (long)sumAmount;
			GetMaxEntrust(base.StockCode, base.SelectAccount.TradeAccount, Price);
			return holdLst;
		}

		private void setAmountEnabled()
		{
			int count = 0;
			int sumAmount = 0;
			foreach (HangTradeModel model in LstHang)
			{
				bool isCheck = model.IsCheck;
				if (isCheck)
				{
					sumAmount += model.HangAmount;
					count++;
				}
			}
			bool flag = count > 1;
			if (flag)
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

		private void ChangeMarketID(string marketID)
		{
			bool flag = string.IsNullOrEmpty(marketID);
			if (!flag)
			{
				base.LstAccount = GlobalData.GetMarketTradeAccount(marketID);
				TradeAccountModel tmp = base.LstAccount.Contains(base.SelectAccount) ? base.SelectAccount : ((base.LstAccount.Count > 0) ? base.LstAccount[0] : null);
				Application.Current.Dispatcher.BeginInvoke(new Action(delegate()
				{
					base.SelectAccount = tmp;
				}), new object[0]);
			}
		}

		public override bool CheckAmount(ref string result)
		{
			bool flag = HangSettings.IsCheckMaxAmount && base.Amount > base.MaxAmount;
			bool result2;
			if (flag)
			{
				result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "AmountGTMax"), base.MaxAmount);
				result2 = false;
			}
			else
			{
				bool flag2 = base.Amount <= 0;
				if (flag2)
				{
					result = IniOperate.GetContentStr(CNResource.LstTipBase, "AmountLT0");
					result2 = false;
				}
				else
				{
					bool flag3 = base.Amount < minAmount;
					if (flag3)
					{
						result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "AmountLTMin"), base.Amount, minAmount);
						result2 = false;
					}
					else
					{
						result2 = true;
					}
				}
			}
			return result2;
		}

		public override bool CheckPrice(ref string result)
		{
			bool flag = Price <= 0m;
			bool result2;
			if (flag)
			{
				result = IniOperate.GetContentStr(CNResource.LstTipBase, "PriceLT0");
				result2 = false;
			}
			else
			{
				bool isCheckPrice = HangSettings.IsCheckPrice;
				if (isCheckPrice)
				{
					bool flag2 = Price > base.UpPrice || Price < base.DownPrice;
					if (flag2)
					{
						result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "UpDownPriceNotRight"), base.DownPrice, base.UpPrice);
						return false;
					}
					bool isTradeGetOnePrice = GlobalData.IsTradeGetOnePrice;
					if (isTradeGetOnePrice)
					{
						decimal sell1Price = FivePostionViewModel.GetInstance().GetSellOnePrice();
						bool flag3 = Price > sell1Price;
						if (flag3)
						{
							result = string.Format(IniOperate.GetContentStr(CNResource.LstTipBase, "PriceGTSell1"), sell1Price);
							return false;
						}
					}
				}
				result2 = true;
			}
			return result2;
		}

		public override bool SendEntrust(out string result)
		{
			string isShh = (IsNoName ? "2" : "1");
			int entrustNo;
			this.isOK = Eirt.Trade.HangT2.T2Func.SubmitHangEntrust(base.SelectAccount.TradeAccount, base.StockCode, base.Amount, Price, "1", "2", isShh, string.Empty, string.Empty, out result, out entrustNo);
			return this.isOK;
		}

		protected override void SubmitTrade(object obj)
		{
			string isShh = (IsNoName ? "2" : "1");
			int entrustno = 0;
			string result = "";
			int selectCount = 0;
			bool flag = LstHang == null;
			if (!flag)
			{
				try
				{
					foreach (HangTradeModel model in LstHang)
					{
						bool isCheck = model.IsCheck;
						if (isCheck)
						{
							selectCount++;
						}
					}
					bool flag2 = selectCount == 0;
					if (flag2)
					{
						HsMessageBox.Show(Application.Current.MainWindow, "未选择挂单数据。", EirtConfig.MsgInfo, MessageBoxButton.OK);
					}
					else
					{
						bool flag3 = base.MaxAmount == 0;
						if (flag3)
						{
							HsMessageBox.Show(Application.Current.MainWindow, "最大可摘单量必须 >0才能摘单。", EirtConfig.MsgInfo, MessageBoxButton.OK);
						}
						else
						{
							bool flag4 = selectCount == 1;
							if (flag4)
							{
								foreach (HangTradeModel model2 in LstHang)
								{
									bool isCheck2 = model2.IsCheck;
									if (isCheck2)
									{
										bool flag5 = base.Amount > base.MaxAmount;
										if (flag5)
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
							bool flag6 = MessageBoxResult.Yes == HsMessageBox.Show(Application.Current.MainWindow, confirmMsg, EirtConfig.MsgInfo, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, new MessageBoxResult?(MessageBoxResult.Yes));
							if (flag6)
							{
								foreach (HangTradeModel model3 in LstHang)
								{
									bool isCheck3 = model3.IsCheck;
									if (isCheck3)
									{
										int thisAmount = 0;
										bool flag7 = selectCount == 1;
										if (flag7)
										{
											thisAmount = base.Amount;
										}
										else
										{
											thisAmount = model3.HangAmount;
										}
										bool flag8 = !Eirt.Trade.HangT2.T2Func.SubmitHangEntrust(base.SelectAccount.TradeAccount, base.StockCode, thisAmount, Price, EntrustBS, "2", isShh, model3.EntrustNO, model3.TradeAccount, out result, out entrustno);
										if (flag8)
										{
											errorCount++;
											msgError = msgError + "单号【" + model3.EntrustNO + "】摘单失败：" + result + "\r\n";
										}
									}
								}
								bool flag9 = errorCount > 0;
								if (flag9)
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

		public UserCommand SelectCmd
		{
			get
			{
				bool flag = selectCmd == null;
				if (flag)
				{
					selectCmd = new UserCommand(SelectCancel);
				}
				return selectCmd;
			}
		}

		public UserCommand CmdMultiHangTrade
		{
			get
			{
				bool flag = cmdMultiHangTrade == null;
				if (flag)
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
				bool flag = cmdMultiTrade == null;
				if (flag)
				{
					cmdMultiTrade = new UserCommand(MultiTrade);
				}
				return cmdMultiTrade;
			}
		}

		private void MultiHangTrade(object obj)
		{
			bool isLock = LoadingHelper.IsLock;
			if (isLock)
			{
				HsMessageBox.Show(Application.Current.MainWindow, "锁屏状态不能执行摘单", EirtConfig.MsgInfo, MessageBoxButton.OK);
			}
		}

		private void SelectCancel(object obj)
		{
			bool flag = obj == null;
			if (!flag)
			{
				bool flag2 = lstHang == null || lstHang.Count < 1;
				if (!flag2)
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

		protected void MsgHandle(Stock value, EventArgs args)
		{
			bool flag = !HangSettings.IsLinkHq;
			if (!flag)
			{
				bool lockCode = LockCode;
				if (!lockCode)
				{
					bool flag2 = value == null;
					if (flag2)
					{
						base.StockCode = string.Empty;
					}
					else
					{
						base.StockCode = value.ProdCode;
					}
					bool flag3 = value != null;
					if (flag3)
					{
						bool flag4 = EntrustBS == "1";
						if (flag4)
						{
							Price = value.SellPic;
						}
						else
						{
							bool flag5 = EntrustBS == "2";
							if (flag5)
							{
								Price = value.BuyPic;
							}
						}
					}
				}
			}
		}

		public override string GetMsg()
		{
			string op = "";
			bool flag = EntrustBS == "1";
			if (flag)
			{
				op = "买入";
			}
			else
			{
				bool flag2 = EntrustBS == "2";
				if (flag2)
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
			return string.Format(strInfo + info, new object[]
			{
				base.StockCode,
				base.StockName,
				base.SelectAccount.TradeAccount,
				Price,
				base.Amount
			});
		}

		public override void LoadPage()
		{
			bool flag = !IsLatest;
			if (flag)
			{
				OnMarketIdChange(MaketId);
				IsLatest = true;
			}
			HQForTradeHelper hqHelper = HQForTradeHelper.Instance;
			hqHelper.ReciveCurStock += new HQForTradeHelper.OnRecivedHq(UpdatePirce);
			OnDgIndexChange(DgIndex);
			MsgHandle(Database.QuoteStock, null);
			SubHQ(true);
			FivePostionViewModel.GetInstance().UpdataUI(null, 5);
			bool flag2 = string.IsNullOrEmpty(base.StockCode);
			if (flag2)
			{
				FivePostionViewModel.GetInstance().InitFivePostion(false);
			}
			bool flag3 = EntrustBS == "1";
			if (flag3)
			{
				bool flag4 = Database.QuoteStock != null;
				if (flag4)
				{
					Price = Database.QuoteStock.SellPic;
				}
			}
			else
			{
				bool flag5 = EntrustBS == "2";
				if (flag5)
				{
					bool flag6 = Database.QuoteStock != null;
					if (flag6)
					{
						Price = Database.QuoteStock.BuyPic;
					}
				}
			}
			bool flag7 = base.SelectAccount != null;
			if (flag7)
			{
				GetBalance(base.StockCode, base.SelectAccount.TradeAccount);
				GetMaxEntrust(base.StockCode, base.SelectAccount.TradeAccount, Price);
			}
			Database.OnQuoteStockChangeEvent += MsgHandle;
			IsNoName = GlobalData.IsHideName;
		}

		protected void UpdatePirce(SpotData stock, bool isFirst)
		{
			UcfContext.LogInfo(string.Concat(new object[]
			{
				"五档分笔排查：UpdatePirce:time=",
				stock?.dataTimeStamp,
				",last=",
				stock?.last
			}), null);
			bool flag = stock != null;
			if (flag)
			{
				UpdataTimeAndFive(stock, isFirst);
				latestPrice = ((stock.last == 0m) ? stock.preClose : stock.last);
				bool flag2 = EntrustBS == "1";
				if (flag2)
				{
					Price = stock.offerInfos[0].Price;
				}
				else
				{
					bool flag3 = EntrustBS == "2";
					if (flag3)
					{
						Price = stock.bidInfos[0].Price;
					}
				}
				bool flag4 = base.SelectAccount != null;
				if (flag4)
				{
					GetMaxEntrust(base.StockCode, base.SelectAccount.TradeAccount, Price);
				}
				GetDelistData();
			}
			else
			{
				LstTime = null;
				latestPrice = default(decimal);
				Price = 0m;
				MaxDelistAmount = 0L;
			}
		}

		public override void UnLoadPage()
		{
			Database.OnQuoteStockChangeEvent -= MsgHandle;
			HQForTradeHelper hqHelper = HQForTradeHelper.Instance;
			hqHelper.ReciveCurStock -= UpdatePirce;
		}

		public override void RefreshCurrent()
		{
			SubHQ(false);
			OnDgIndexChange(DgIndex);
			bool flag = base.SelectAccount != null;
			if (flag)
			{
				GetBalance(base.StockCode, base.SelectAccount.TradeAccount);
			}
			SetPriceFocus();
			GetDelistData();
		}

		protected override void OnPriceChange(decimal value)
		{
			bool flag = !string.IsNullOrEmpty(base.StockCode) && base.SelectAccount != null;
			if (flag)
			{
				GetMaxEntrust(base.StockCode, base.SelectAccount.TradeAccount, Price);
				GetDelistData();
			}
		}

		protected override void OnSelectAccountChange(TradeAccountModel model)
		{
			bool flag = model != null;
			if (flag)
			{
				GetMaxEntrust(base.StockCode, model.TradeAccount, Price);
				GetDelistData();
			}
		}

		protected override void OnStockCodeChange(string code)
		{
			base.Amount = 0;
			bool flag = string.IsNullOrEmpty(code);
			if (flag)
			{
				ResetUIWhenCodeEmpty();
			}
			else
			{
				curStock = ((Database.QuoteStock == null) ? MarketHelper.GetStock(code) : ((Database.QuoteStock.ProdCode == code) ? Database.QuoteStock : MarketHelper.GetStock(code)));
				bool flag2 = base.SelectAccount != null;
				if (flag2)
				{
					GetDelistData();
				}
				GetGoodInfo(code);
				SubHQ(true);
			}
		}

		protected void GetMaxEntrust(string code, string account, decimal price = 0m)
		{
			bool flag = account == string.Empty || code == string.Empty;
			if (!flag)
			{
				bool flag2 = !Erit.SpotSale.T2.T2Func.GetMaxEntrust(account, code, price, CallbackMaxEmtrust, "");
				if (flag2)
				{
					T2Helper.ChangeCMDDateTable(Erit.SpotSale.T2.T2FuncCons.GetMaxEntrust, null);
					base.MaxAmount = 0;
				}
			}
		}

		private void CallbackMaxEmtrust(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
		{
			int maxEntrust = 0;
			T2Helper.ChangeCMDDateTable(Erit.SpotSale.T2.T2FuncCons.GetMaxEntrust, dataTable);
			bool flag = dataTable != null && dataTable.Rows.Count > 0;
			if (flag)
			{
				bool flag2 = EntrustBS == "1";
				if (flag2)
				{
					bool flag3 = dataTable.Columns.Contains("enable_buy_h");
					if (flag3)
					{
						maxEntrust = Convert.ToInt32(dataTable.Rows[0]["enable_buy_h"]);
					}
				}
				else
				{
					bool flag4 = EntrustBS == "2";
					if (flag4)
					{
						bool flag5 = dataTable.Columns.Contains("enable_sell_h");
						if (flag5)
						{
							maxEntrust = Convert.ToInt32(dataTable.Rows[0]["enable_sell_h"]);
						}
					}
				}
			}
			base.MaxAmount = maxEntrust;
			MaxPickAmount = Math.Min(base.MaxAmount, maxDelistAmount);
		}

		private void GetGoodInfo(string code)
		{
			bool flag = !Erit.SpotSale.T2.T2Func.GetGoodsInfo(code, CallbackGoodInfo, "10");
			if (flag)
			{
				MaketId = string.Empty;
				T2Helper.ChangeCMDDateTable(Erit.SpotSale.T2.T2FuncCons.QueryCanApply, null);
				base.StepPrice = 1m;
				base.UpPrice = 0m;
				base.DownPrice = 0m;
				minAmount = 0;
			}
		}

		private void CallbackGoodInfo(IT2ESBMessage esbmsg, System.Data.DataTable dataTable)
		{
			T2Helper.ChangeCMDDateTable(Erit.SpotSale.T2.T2FuncCons.QueryCanApply, dataTable);
			bool flag = dataTable == null || dataTable.Rows.Count < 1;
			if (flag)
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

		public SetCurFoucusDelegate setCurFoucus;

		private long maxDelistAmount;

		private long maxPickAmount;

		private int sumAmount;

		private string strInfo;

		private int[] maxEntrustAmount = new int[2];

		private int minAmount;

		private int startTime;

		private int endTime;

		private ObservableCollection<HangTradeModel> lstHang;

		private Dictionary<string, string> dic;

		private UserCommand submitTradeCmd;

		private UserCommand selectCmd;

		private UserCommand cmdMultiHangTrade;

		private UserCommand cmdMultiTrade;

		private RelayCommand refreshCmd;
	}
}
