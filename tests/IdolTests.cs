using System;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The idols' profiles, photos, albums and favourites, and the backpack, for the player Yuki,
    /// who starts with Kai (idol 2) unlocked and as her one favourite, 50 diamonds, one rose and one
    /// chocolate. Each idol of the tables has a free photo, one that opens at heart level 2 and one
    /// sold for 30 diamonds; unlocking an idol without an idol card costs 30 diamonds.
    /// </summary>
    public class IdolTests
    {
        const string OpenTalkList = HostRun.LoginScript + @"
tap MainPagePanel(Clone)/TalkBtnClick
wait 2";

        /// <summary>Kai's profile, from the talk list.</summary>
        const string OpenKaiProfile = OpenTalkList + @"
tap TalkObject2/ToIdolInfo
wait 2
show";

        const string OpenPhotos = @"
tap IdolInfoContentPage(Clone)/PhotoBtnClick
wait 2";

        const string OpenKaiPhotos = OpenKaiProfile + OpenPhotos;

        /// <summary>The "Idol Agency" tab lists the idols by area, Ren alone in the first.</summary>
        const string OpenRenProfile = @"
tap MainPagePanel(Clone)/OnTopHeadingButton2Click
tap MainPagePanel(Clone)/OnTopHeadingPositionBarTweenEnd
wait 2
tap IdolPagePanel(Clone)/IdolPicClick(Row1Photo1)
wait 2";

        const string OpenMyPage = @"
tap MainPagePanel(Clone)/MyPageBtnClick
wait 2";

        const string OpenFavouriteList = @"
tap MenuPagePanel/NewMainPageBtnClick
wait 2
tap NewMainPagePanel/StarBtnClick
wait 2";

        /// <summary>
        /// One of each card into the local server's record of the player, for what play gives
        /// only by chance.
        /// </summary>
        static void GiveCards(HostRun host, params string[] cards)
        {
            JsonNode account = host.Account();
            foreach (string card in cards)
                account["Cards"][card] = 1;
            host.SetAccount(account);
        }

        [Fact]
        public void ProfileShowsTheTablesAndAPhotoIsBoughtForItsPrice()
        {
            HostRun host = HostRun.WithPlayer();
            // The video button opens his video's page over the profile.
            string[] first = HostRun.Screens(host.Run(OpenKaiProfile + @"
tap IdolInfoContentPage(Clone)/VideoBtnClick
show
tap NewAnnouncementPage(Clone)/OnOkClick" + OpenPhotos + @"
tap IdolInfoPhotoPagePanel(Clone)/PhotobtnClick(00_2-3_pic00203)
wait 1
show
tap UIBuyingMessageBox(Clone)/OnOK
wait 2
tap MainPagePanel(Clone)/ShowSideBar(true)
show"));
            Assert.Contains("lblname  label=\"Kai Morita\"", first[0]);
            Assert.Contains("lblBorn  label=\"Okinawa\"", first[0]);
            Assert.Contains("lblHeightValue  label=\"178 cm\"", first[0]);
            Assert.Contains("LikeFoodType  label=\"Sushi\"", first[0]);
            Assert.Contains("Experience  label=\"Kai debuted as a dancer at seventeen.\"", first[0]);
            Assert.Contains("NewAnnouncementPage(Clone)", first[1]);
            Assert.Contains("Cost  label=\"30\"", first[2]);
            Assert.Contains("ItemName  label=\"Kai photo 3\"", first[2]);
            Assert.Contains("00_0-3_pic00203", first[3]);
            Assert.Contains("SidebarDiamondLabel  label=\"20\"", first[3]);

            // After a restart the photo is still his; Ren's, at 30 diamonds, is refused for the 20
            // left, and stays locked.
            string[] again = HostRun.Screens(host.Run(OpenKaiPhotos + @"
show" + OpenRenProfile + @"
tap IdolInfoContentPage(Clone)/PhotoBtnClick
wait 2
tap IdolInfoPhotoPagePanel(Clone)/PhotobtnClick(00_2-3_pic00103)
wait 1
tap UIBuyingMessageBox(Clone)/OnOK
wait 2
tap MainPagePanel(Clone)/ShowSideBar(true)
show"));
            Assert.Contains("00_0-3_pic00203", again[1]);
            Assert.Contains("lblname  label=\"Ren Aoki\"", again[2]);
            Assert.Contains("label=\"Not enough diamonds. Buy more?\"", again[2]);
            Assert.Contains("00_2-3_pic00103", again[2]);
            Assert.Contains("SidebarDiamondLabel  label=\"20\"", again[2]);
        }

        [Fact]
        public void UnlockedPhotoOpensInTheViewerAndALockedOneTellsWhatItNeeds()
        {
            HostRun host = HostRun.WithPlayer();
            string[] screens = HostRun.Screens(host.Run(OpenKaiPhotos + @"
tap IdolInfoPhotoPagePanel(Clone)/PhotobtnClick(00_1-2_pic00202)
wait 1
show
tap UIMessageBox(Clone)/OnOK
tap IdolInfoPhotoPagePanel(Clone)/PhotobtnClick(00_0-1_pic00201)
wait 2
show
tap ViewPhotoPagePanel(Clone)/BackBtn
wait 2
show"));
            Assert.Contains("label=\"Reach heart level 2 with 0 more points to unlock.\"", screens[1]);
            Assert.DoesNotContain("ViewPhotoPagePanel", screens[1]);
            Assert.Contains("ViewPhotoPagePanel(Clone)", screens[2]);
            Assert.Contains("Texture  texture=pic00201", screens[2]);
            Assert.Contains("lblTitle  label=\"Daily life\"", screens[2]);
            Assert.DoesNotContain("ViewPhotoPagePanel", screens[3]);
            Assert.Contains("00_0-1_pic00201", screens[3]);
        }

        [Fact]
        public void NewIdolIsUnlockedForDiamondsAndJoinsTheTalkList()
        {
            HostRun host = HostRun.WithPlayer();
            // Ren and Leo become favourites from their profiles (the heart check box), so that
            // My favourites shows their cards. Ren is unlocked for 30 diamonds; the 20 left do not
            // unlock Leo.
            string[] first = HostRun.Screens(host.Run(HostRun.LoginScript + OpenRenProfile + @"
tap IdolInfoContentPage(Clone)/OnActivate(true)
tap IdolInfoContentPage(Clone)/BackBtnClick
wait 2
tap IdolPagePanel(Clone)/Zone3Click
wait 2
tap IdolPagePanel(Clone)/IdolPicClick(Row1Photo1)
wait 2
tap IdolInfoContentPage(Clone)/OnActivate(true)
tap IdolInfoContentPage(Clone)/BackBtnClick
wait 2" + OpenMyPage + @"
tap MyPagePanel(Clone)/FavoriteButtonClick
wait 2
show
tap Slot1/OnTalkAreaClick
wait 1
show
tap UIBuyingMessageBox(Clone)/OnOK
wait 3
show
tap UIMessageBox(Clone)/OnOK
wait 3
show
tap TalkwindowPagePanel(Clone)/BackBtnClick
wait 2
tap Slot2/OnTalkAreaClick
wait 1
tap UIBuyingMessageBox(Clone)/OnOK
wait 2
show"));
            Assert.Contains("m_InfoIdolName  label=\"Ren Aoki\"", first[0]);
            Assert.Contains("m_InfoIdolName  label=\"Leo Hayashi\"", first[0]);
            Assert.Contains("ItemName  label=\"You have no idol card. Pay diamonds to unlock Ren Aoki?\"", first[1]);
            Assert.Contains("Cost  label=\"30\"", first[1]);
            Assert.Contains("label=\"Ren Aoki is now unlocked!\"", first[2]);
            Assert.Contains("Idolname  label=\"Ren Aoki\"", first[3]);
            Assert.Contains("label=\"Not enough diamonds. Buy more?\"", first[4]);

            string again = host.Run(OpenTalkList + @"
show");
            Assert.Contains("NameLabel  label=\"Ren Aoki\"", again);
            Assert.DoesNotContain("NameLabel  label=\"Leo Hayashi\"", again);
        }

        [Fact]
        public void IdolCardAddsANewIdolFromTheTalkList()
        {
            HostRun host = HostRun.WithPlayer();
            // One idol card, as the lottery gives it now and then: it adds Ren; none is left for
            // Leo.
            GiveCards(host, "9");
            string[] screens = HostRun.Screens(host.Run(OpenTalkList + @"
tap TalkObjectBlank/OnSelectNewIdol
wait 2
tap m_AreaIdolParentList0/Ele0/OnToggleClick
tap IdolSelectPagePanel/OnConfirmButtonClick
wait 2
show
tap UIMessageBox(Clone)/OnOK
wait 3
show
tap TalkObjectBlank/OnSelectNewIdol
wait 2
tap m_AreaIdolParentList2/Ele0/OnToggleClick
tap IdolSelectPagePanel/OnConfirmButtonClick
wait 2
show"));
            Assert.Contains("lblname  label=\"Ren Aoki\"", screens[0]);
            Assert.Contains("2Message  label=\"Use an idol card to add this idol?\"", screens[0]);
            Assert.Contains("NameLabel  label=\"Ren Aoki\"", screens[1]);
            Assert.Contains("lblname  label=\"Leo Hayashi\"", screens[2]);
            Assert.Contains("2Message  label=\"You have no idol card.\"", screens[2]);
        }

        [Fact]
        public void VoicesDrawnForAnIdolAreListedInHisCallTab()
        {
            HostRun host = HostRun.WithPlayer();
            // The free draws of the diamond and voice lotteries and one voice draw for 30 diamonds
            // (repeatable rolls): Kai's song, Leo's night call and Kai's night call, which brings
            // his morning call with it.
            host.Run(HostRun.LoginScript + @"
tap MainPagePanel(Clone)/SidePurchaseGiftButtonClick
wait 2
tap LotteryObj(Clone)#2/Buy
wait 1
tap InLotteryPagePanel(Clone)/buyoneclick
wait 4
tap LotteryShowBatter(Clone)/cancel
tap LotteryShowOne(Clone)/cancel
tap InLotteryPage(Clone)/BackBtn
wait 1
tap LotteryObj(Clone)#4/Buy
wait 1
tap InLotteryPagePanel(Clone)/buyoneclick
wait 4
tap LotteryShowBatter(Clone)/cancel
tap LotteryShowOne(Clone)/buyonebuynextbtn
wait 4");

            string[] screens = HostRun.Screens(host.Run(OpenKaiProfile + @"
tap IdolInfoContentPage(Clone)/IdolCallBtnClick
wait 2
show
tap IdolInfoCallPagePanel(Clone)/CallItemClick(2-2)
wait 1
show"));
            string calls = screens[1].Substring(screens[1].IndexOf("IdolInfoCallPagePanel"));
            Assert.Matches(@"NormalListGrid\s+2-1  \[tap\]", calls);
            Assert.Matches(@"SpecialListGrid\s+2-2  \[tap\]", calls);
            Assert.Matches(@"AudioListGrid\s+2-a1  \[tap\]", calls);
            Assert.Contains("UnlockTip1  label=\"Unlocked: 1\"", calls);
            Assert.Contains("5Title  label=\"Kai's night call\"", screens[2]);
            Assert.Contains("2Message  label=\"Kai Morita calls to say good night.\"", screens[2]);
        }

        [Fact]
        public void AlbumPictureBecomesTheWallpaperOfMyPage()
        {
            HostRun host = HostRun.WithPlayer();
            string[] first = HostRun.Screens(host.Run(HostRun.LoginScript + OpenMyPage + @"
show
tap MyPagePanel(Clone)/DesktopButtonClick
wait 2
tap Slot1/OnSlotClick
wait 2
tap IdolAlbumPagePanel/OnToolButtonClick
tap IdolAlbumPagePanel/OnSubWindowButton0Click
wait 1
show"));
            Assert.Contains("m_DeskTopPicture  texture=pic00201", first[0]);
            Assert.Contains("m_TopBarLabel  label=\"Ren photo 1\"", first[1]);
            Assert.Contains("m_Texture  texture=pic00101", first[1]);
            Assert.Contains("label=\"Set as your wallpaper.\"", first[1]);

            string again = host.Run(HostRun.LoginScript + OpenMyPage + @"
show");
            Assert.Contains("m_DeskTopPicture  texture=pic00101", again);
        }

        [Fact]
        public void ChosenFavouritesAreKeptAndShownOnTheIdolsPage()
        {
            HostRun host = HostRun.WithPlayer();
            // Kai is taken off the list; with no favourite left the chooser opens. Confirming
            // without a choice keeps it open and saves nothing; Ren, then Leo, are chosen.
            string[] first = HostRun.Screens(host.Run(HostRun.LoginScript + OpenFavouriteList + @"
show
tap ShowSelectedIdolPagePanel(Clone)/DeleteIdolClick(0_2/6MinusButton)
tap ShowSelectedIdolPagePanel(Clone)/BackBtnClick
wait 2
tap NewMainPagePanel/StarBtnClick
wait 2
tap MainIdolSelectPagePanel/OnConfirmButtonClick
wait 1
show
tap m_AreaIdolParentList0/Ele0/OnToggleClick
tap m_AreaIdolParentList2/Ele0/OnToggleClick
tap MainIdolSelectPagePanel/OnConfirmButtonClick
wait 2
show"));
            Assert.Contains("0_2  [tap]", first[0]);
            Assert.Contains("MainIdolSelectPagePanel", first[1]);
            Assert.Contains("0_1  [tap]", first[2]);
            Assert.Contains("1_3  [tap]", first[2]);
            Assert.DoesNotContain("MainIdolSelectPagePanel", first[2]);

            string[] again = HostRun.Screens(host.Run(HostRun.LoginScript + @"
tap MenuPagePanel/NewMainPageBtnClick
wait 2
show
tap NewMainPagePanel/StarBtnClick
wait 2
show"));
            Assert.Contains("TitleUILabel  label=\"Leo Hayashi\"", again[0]);
            Assert.Contains("0_1  [tap]", again[1]);
            Assert.Contains("1_3  [tap]", again[1]);
            Assert.DoesNotContain("0_2  [tap]", again[1]);
        }

        [Fact]
        public void BackpackListsTheItemsHeldWithTheirCounts()
        {
            HostRun host = HostRun.WithPlayer();
            string[] screens = HostRun.Screens(host.Run(HostRun.LoginScript + OpenMyPage + @"
tap MyPagePanel(Clone)/BackPackClick
wait 2
show
tap BackPackPagePanel(Clone)/ItemClick(20/Background)
wait 1
show"));
            string backpack = screens[0].Substring(screens[0].IndexOf("BackPackPagePanel"));
            Assert.Contains("ItemName  label=\"Chocolate\"", backpack);
            Assert.Contains("Number  label=\"x1\"", backpack);
            Assert.Contains("ItemSprite  sprite=chocolate", backpack);
            Assert.Contains("ItemSprite  sprite=rose", backpack);
            // The idol card, used on Kai, is held zero times and gets no slot.
            Assert.DoesNotContain("label=\"x0\"", backpack);
            Assert.Contains("ItemName  label=\"Rose\"", screens[1]);
            Assert.Contains("ItemTip  label=\"A red rose.\"", screens[1]);
        }
    }
}
