using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The bank: its pages and pop-ups with their product lists, stones bought with real money
    /// (nobody pays here, so the purchase is refused) and silver bought with stones. Yuki starts
    /// with 50 diamonds and 1100 coins.
    /// </summary>
    public class BankTests
    {
        const string OpenStonePage = @"
tap MenuPagePanel/StoreBtnClick
wait 1
tap BankMainPagePanel/OnButton0Click
wait 2";

        const string OpenMoneyPage = @"
tap MenuPagePanel/StoreBtnClick
wait 1
tap BankMainPagePanel/OnButton1Click
wait 2";

        const string ShowSideBar = @"
tap MainPagePanel(Clone)/ShowSideBar(true)
show";

        static int Count(string text, string part)
        {
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }

        [Fact]
        public void BankPagesAndPopUpsListTheirProducts()
        {
            HostRun host = HostRun.WithPlayer();
            string output = host.Run(HostRun.LoginScript + OpenStonePage + @"
show
tap BankReceiveStonePagePanel/OnBackButtonClick
wait 1
tap BankMainPagePanel/OnButton1Click
wait 2
show
tap BankReceiveMoneyPagePanel/OnBackButtonClick
wait 1
tap BankMainPagePanel/OnTopBarBackButtonClick
wait 1
tap MainPagePanel(Clone)/ShowSideBar(true)
tap MainPagePanel(Clone)/BuyDimandClick
wait 2
show
tap BankBuyStoneSubWindow(Clone)/OnCloseButtonClick
tap MainPagePanel(Clone)/ShowSideBar(true)
tap MainPagePanel(Clone)/BuyGoldClick
wait 2
show");
            string[] screens = HostRun.Screens(output);

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("BankReceiveStonePagePanel", screens[0]);
            Assert.Contains("m_PlayerStoneAmountLabel  label=\"50\"", screens[0]);
            // Yuki has bought no stones: VIP 1, 300 short of the next level.
            Assert.Contains("m_PlayerNextLevelLabel0  label=\"Buy 300 more diamonds\"", screens[0]);
            Assert.Contains("m_PlayerNextLevelLabel1  label=\"to reach the next VIP level.\"", screens[0]);
            Assert.Equal(6, Count(screens[0], "m_StoneAmountLabel"));
            // Six stone products and four silver products; the same counts on the pop-ups show
            // that each lists the same products as its page.
            Assert.Contains("m_StoneAmountLabel  label=\"6480\"", screens[0]);

            Assert.Contains("BankReceiveMoneyPagePanel", screens[1]);
            Assert.Equal(4, Count(screens[1], "m_MoneyAmountLabel"));
            Assert.Contains("m_MoneyAmountLabel  label=\"40000\"", screens[1]);

            Assert.DoesNotContain("BankMainPagePanel", screens[2]);
            // The top bar's back button has left the bank for the main page, so the pop-up opens
            // over the main page and not over the bank.
            Assert.Contains("BankBuyStoneSubWindow(Clone)", screens[2]);
            Assert.Equal(6, Count(screens[2], "m_StoneAmountLabel"));

            Assert.DoesNotContain("BankBuyStoneSubWindow(Clone)", screens[3]);
            // The stone pop-up's close button has removed it before the side bar opens the silver
            // pop-up.
            Assert.Contains("BankBuyMoneySubWindow(Clone)", screens[3]);
            Assert.Equal(4, Count(screens[3], "m_MoneyAmountLabel"));
        }

        [Fact]
        public void StonesAreNotCreditedWhenNobodyPays()
        {
            HostRun host = HostRun.WithPlayer();
            string[] screens = HostRun.Screens(host.Run(HostRun.LoginScript + OpenStonePage + @"
tap Slot5/OnBuyButtonClick
wait 2
show
tap UIMessageBox(Clone)/OnOK
tap BankReceiveStonePagePanel/OnBackButtonClick
wait 1
tap BankMainPagePanel/OnTopBarBackButtonClick
wait 1
tap MainPagePanel(Clone)/ShowSideBar(true)
tap MainPagePanel(Clone)/BuyDimandClick
wait 2
tap Slot0/OnBuyButtonClick
wait 2
show"));

            Assert.Contains("2Message  label=\"The purchase failed.\"", screens[0]);
            Assert.Contains("m_PlayerStoneAmountLabel  label=\"50\"", screens[0]);
            Assert.Contains("2Message  label=\"The purchase did not go through.\"", screens[1]);

            string again = host.Run(HostRun.LoginScript + ShowSideBar);
            // A second run on the same host logs in again, so the side bar still showing 50 means
            // the refused purchase never added stones to the saved account either.
            Assert.Contains("SidebarDiamondLabel  label=\"50\"", again);

            // Online the store's own refusal reaches the stone page.
            HostRun online = new HostRun();
            string refused = online.RunOnline(Path.Combine(online.PersistentPath, "server"), HostRun.NewPlayerScript + OpenStonePage + @"
tap Slot5/OnBuyButtonClick
wait 2
show");
            Assert.Contains("2Message  label=\"The purchase did not go through.\"", refused);
        }

        [Fact]
        public void SilverIsBoughtWithStonesAndRefusedWhenStonesAreShort()
        {
            HostRun host = HostRun.WithPlayer();
            string[] screens = HostRun.Screens(host.Run(HostRun.LoginScript + OpenMoneyPage + @"
tap Slot0/OnBuyButtonClick
wait 2
show
tap UIMessageBox(Clone)/OnOK
tap Slot2/OnBuyButtonClick
wait 1
show
tap UIMessageBox(Clone)/OnOK
wait 2
show"));

            Assert.Contains("2Message  label=\"You got 1000 coins!\"", screens[0]);
            // Slot0 trades 10 diamonds for 1000 coins: 50 becomes 40 and 1100 becomes 2100.
            Assert.Contains("m_PlayerStoneAmountLabel  label=\"40\"", screens[0]);
            Assert.Contains("m_PlayerMoneyAmountLabel  label=\"2100\"", screens[0]);
            Assert.Contains("2Message  label=\"Not enough diamonds. Buy more?\"", screens[1]);
            // With 40 diamonds left, Slot2 is refused and the balance stays at 40; the message's
            // OK then leads to the stone page, seen in screens[2].
            Assert.Contains("m_PlayerStoneAmountLabel  label=\"40\"", screens[1]);
            Assert.Contains("BankReceiveStonePagePanel", screens[2]);

            // The pop-up asks first; its OK buys.
            string popUp = host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/ShowSideBar(true)
tap MainPagePanel(Clone)/BuyGoldClick
wait 2
tap Slot0/OnBuyButtonClick
wait 1
show
tap UIMessageBox_large(Clone)/OnOK
wait 2
show
tap UIMessageBox(Clone)/OnOK
tap BankBuyMoneySubWindow(Clone)/OnCloseButtonClick" + ShowSideBar);
            screens = HostRun.Screens(popUp);
            // The pop-up asks with the large message box before it buys, and only the OK on that
            // box spends diamonds.
            Assert.Contains("2Message  label=\"Buy 1000 coins?\"", screens[0]);
            Assert.Contains("2Message  label=\"You got 1000 coins!\"", screens[1]);
            Assert.Contains("SidebarDiamondLabel  label=\"30\"", screens[2]);
            // This run starts from the first run's 40 diamonds and 2100 coins; one more Slot0
            // purchase makes 30 and 3100, so both purchases were saved.
            Assert.Contains("SidebarCoinLabel  label=\"3100\"", screens[2]);
        }
    }
}
