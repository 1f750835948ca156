/*
 * Checks the shop path: the cash-limit check with the server, the store purchase, then the receipt
 * check. Store.s_bPays chooses whether the store reports a payment. Limit and receipt answers are
 * pinned straight into Popup's handlers to reach each error branch.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Packet;
using static Play;

public class ShopTests
{
    [Fact]
    public void Shop_ShowsTheMonth_AndTheStoreAnswersUnpaid()
    {
        LogIn("shop@example.com", "상점");
        Do("click Popup DrawPopup SHOP \"\" 0");
        Until(() => Text("Popup/m_label_LimitMoney") == "당월 결제금액 0원");
        Do("click Popup OnBtnBuyItem01");
        // m_bBtnBuy is set while a purchase runs and cleared when the store answers, here with no
        // payment.
        Assert.True(Popup.Instance.m_bBtnBuy);
        Until(() => !Popup.Instance.m_bBtnBuy);
        Assert.Contains("[Store] purchase 101: not paid", Out.ToString());
        Assert.Contains("[tcp] " + NO_CS_ITEM_BUY_START, Out.ToString());
    }

    [Fact]
    public void PaidPurchase_IsRefusedByTheServer_AndAVerifiedReceiptCredits()
    {
        LogIn("paid@example.com", "결제");
        // Reset in finally so that later tests see unpaid purchases.
        Store.s_bPays = true;
        try
        {
            Do("click Popup OnBtnBuyItem02");
            Until(() => Out.ToString().Contains("[receipt]") && !Popup.Instance.m_bBtnBuy);
        }
        finally
        {
            Store.s_bPays = false;
        }
        // The token the store prints ties its purchase to the receipt line. The server refuses it,
        // so money stays at 10,000,000 and nothing is consumed.
        string strToken = Regex.Match(Out.ToString(), @"\[Store\] purchase 201: paid, token (\w+)").Groups[1].Value;
        Assert.Contains("[receipt] 201 " + strToken + ": refused", Out.ToString());
        Assert.Equal("10,000,000", Text("Lobby/m_label_Money"));
        Assert.DoesNotContain("[Store] consumed", Out.ToString());

        // ErrorCode 200 for product 201 consumes the purchase, applies the player info and reports
        // the monthly cash once.
        Peer.Pin(NO_SC_RECEIPT_CHECK, new sc_receipt_check { ErrorCode = 200, productId = "201", Info = new playerinfo { Money = 12345, Level = 2, Item = 1 } }, Popup.OnReceiptCheckResult);
        Assert.Contains("[Store] consumed 201", Out.ToString());
        Assert.Equal("12,345", Text("Lobby/m_label_Money"));
        Until(() => Regex.Matches(Out.ToString(), "item_month_cash").Count == 1);
    }

    [Fact]
    public void CashLimitAndReceipt_ErrorBranches()
    {
        LogIn("limit@example.com", "한도");
        string[] errors = { "한도초과", "파라미터 오류", "DB 에러", "존재하지 않는 아이템 코드입니다" };
        for (int i = 0; i < errors.Length; ++i)
        {
            // Error codes -1 to -4 map to the alert texts at indexes 0 to 3, and each clears
            // m_bBtnBuy.
            Popup.Instance.m_bBtnBuy = true;
            Peer.Pin(NO_SC_CASH_LIMIT_CHECK, new sc_cash_limit_check { errorcode = -1 - i, productId = "101" }, Popup.Instance.OnCashLimitCheckResult);
            Assert.EndsWith("[AlertDialog] 구매오류\n" + errors[i] + "\n", Out.ToString().Replace("\r", ""));
            Assert.False(Popup.Instance.m_bBtnBuy);
        }
        Popup.Instance.OnBtnBuyItem04();
        Until(() => Out.ToString().Contains("[Store] purchase 401: not paid"));

        // ErrorCode 0 leaves the money untouched, while -1 still applies the info's money of 1.
        Peer.Pin(NO_SC_RECEIPT_CHECK, new sc_receipt_check { ErrorCode = 0, productId = "101", Info = new playerinfo { Money = 1 } }, Popup.OnReceiptCheckResult);
        Assert.Equal("10,000,000", Text("Lobby/m_label_Money"));
        Peer.Pin(NO_SC_RECEIPT_CHECK, new sc_receipt_check { ErrorCode = -1, productId = "101", Info = new playerinfo { Money = 1 } }, Popup.OnReceiptCheckResult);
        Assert.Equal("1", Text("Lobby/m_label_Money"));
    }
}
