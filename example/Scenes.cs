// The scenes, as the Unity editor would hold them: the objects each scene has, the references the
// scripts' fields are given, buttons wired to the scripts' public methods, labels bound to the
// scripts' ...Text properties. Prefabs are templates kept outside the scene.
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Each scene name is tied to the method that builds its objects; these are the names
    /// Host.Start and Menu.LoadGame load.
    /// </summary>
    public static void Register()
    {
        // The Game scene holds only one object, carrying a Game component.
        Engine.RegisterScene("Game", () => new GameObject("Game").AddComponent<Game>());
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("Slots", Slots);
        Engine.RegisterScene("Blackjack", Blackjack);
        Engine.RegisterScene("Poker", Poker);
        Engine.RegisterScene("Bingo", Bingo);
    }

    /// <summary>
    /// Builds an empty object at (x, y) relative to its parent, or to the world when parent is
    /// null, left inactive when active is false.
    /// </summary>
    private static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        // Set after parenting, so the position is relative to the parent whatever SetParent did to
        // the world position.
        go.transform.localPosition = new Vector3(x, y, 0);
        // An object built inactive, and its children with it, stays out of Host.Visible, which
        // needs activeInHierarchy, until a script activates it.
        go.SetActive(active);
        return go;
    }

    private static GameObject Prefab(string name) { return Engine.MakePrefab(new GameObject(name)); }

    /// <summary>
    /// The default name matters: Host.Caption reads a child named Label as its parent's caption,
    /// and Host.Visible skips such a child under a button.
    /// </summary>
    private static UILabel Label(GameObject parent, float x, float y, string text, string name = "Label")
    {
        var label = Obj(name, parent, x, y).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Makes an empty label, named Value by default, plus a PropertyBinding naming the source
    /// component and the property it shows, e.g. TopPanel and "BalanceText".
    /// </summary>
    private static UILabel Bind(GameObject parent, float x, float y, Component source, string property, string name = "Value")
    {
        var label = Label(parent, x, y, "", name);
        var binding = label.gameObject.AddComponent<PropertyBinding>();
        binding.source = source;
        binding.property = property;
        return label;
    }

    private static UISprite Sprite(GameObject parent, string name, float x, float y, string sprite, bool active = true)
    {
        var s = Obj(name, parent, x, y, active).AddComponent<UISprite>();
        s.spriteName = sprite;
        return s;
    }

    /// <summary>
    /// sprite adds a UISprite and sets normalSprite; caption adds a child Label at the button's
    /// centre; a null click leaves onClick empty, so the script holding the button must wire it, as
    /// TopPanel.Awake does for Back.
    /// </summary>
    private static UIButton Button(GameObject parent, string name, float x, float y, EventDelegate.Callback click, string caption = null, string sprite = null, bool active = true)
    {
        var go = Obj(name, parent, x, y, active);
        if (sprite != null) go.AddComponent<UISprite>();
        var button = go.AddComponent<UIButton>();
        if (sprite != null) button.normalSprite = sprite;
        if (caption != null) Label(go, 0, 0, caption);
        if (click != null) button.onClick.Add(new EventDelegate(click));
        return button;
    }

    private static GameObject Toast(GameObject parent)
    {
        // Named Toast because Toast.Instance finds the object by that name.
        var go = Obj("Toast", parent);
        var toast = go.AddComponent<Toast>();
        toast.label = Label(go, 0, 400, "", "Message");
        // The message starts hidden; Toast.Show activates it and Hide deactivates it.
        toast.label.gameObject.SetActive(false);
        return go;
    }

    private static GameObject TopPanel(GameObject parent)
    {
        // Named TopPanel, the name TopPanel.Instance looks up.
        var go = Obj("TopPanel", parent);
        var panel = go.AddComponent<TopPanel>();
        Bind(go, -100, 0, panel, "BalanceText", "Balance");
        Bind(go, 100, 0, panel, "LevelText", "Level");
        // Back starts inactive and without a click handler; TopPanel.Awake adds BackButtonClick to
        // it.
        panel.backButton = Button(go, "Back", -400, 0, null, "BACK", null, false);
        return go;
    }

    /// <summary>A card: a sprite button turned by two tweens, the first to its edge, the second back.</summary>
    private static GameObject Card()
    {
        var card = Prefab("Card");
        // The card is 0.7 times as wide as it is tall.
        card.AddComponent<UISprite>().aspectRatio = 0.7f;
        card.AddComponent<UIButton>();
        card.AddComponent<TweenRotation>().to = new Vector3(0, 90, 0);
        card.AddComponent<TweenRotation>().from = new Vector3(0, 90, 0);
        return card;
    }

    private static T Controller<T>(string name) where T : GameBase, new()
    {
        // Each game gets its own Toast and TopPanel templates, built parentless and made into
        // prefabs, and a top-panel y of 360, the height the menu's TopPanel is given.
        var controller = Obj(name).AddComponent<T>();
        controller.toastPrefab = Engine.MakePrefab(Toast(null));
        controller.topPanelPrefab = Engine.MakePrefab(TopPanel(null));
        controller.TOP_PANEL_Y_POS = 360;
        return controller;
    }

    private static void Menu()
    {
        var ui = Obj("UI Root");
        // These three objects are made only when none named ConnectionManager exists; Menu.Awake
        // keeps them across scene loads, so coming back to the menu reuses them instead of making
        // second copies.
        if (GameObject.Find("ConnectionManager") == null)
        {
            // The mode follows Host.Facebook, fixed at start by the --facebook argument.
            Obj("ConnectionManager").AddComponent<ConnectionManager>().Mode = Host.Facebook ? ConnectionManager.Modes.Facebook : ConnectionManager.Modes.Guest;
            Obj("GPgames").AddComponent<GPgames>();
            Obj("Advertising").AddComponent<Advertising>();
        }
        Toast(ui);
        TopPanel(ui).transform.localPosition = new Vector3(0, 360, 0);
        var menu = Obj("Menu", ui).AddComponent<Menu>();
        string[] games = { "Slots", "Blackjack", "Poker", "Bingo" };
        for (int i = 0; i < games.Length; i++)
        {
            string game = games[i];
            // game is a fresh copy on each pass so each lambda loads its own scene; i = 0..3
            // places the buttons at x -300, -100, 100, 300.
            Button(ui, game, -300 + 200 * i, 0, () => menu.LoadGame(game), game);
        }
        Button(ui, "Leaderboards", -300, -100, () => GPgames.Instance.showLeaderboards(), "Leaderboards");
        Button(ui, "Achievements", -100, -100, () => GPgames.Instance.showAchievements(), "Achievements");
        Button(ui, "Sign in", 100, -100, () => GPgames.Instance.Authenticate(), "Sign in");
        Button(ui, "Free coins", 300, -100, () => Advertising.Instance.playVideo(), "Free coins");

        // Both bonus buttons start inactive; Menu.Start's Connect callbacks show them, and a click
        // commits the bonus and hides the button again. The lambda reads menu.fourHourBonus at
        // click time, after this assignment has run.
        menu.fourHourBonus = Button(ui, "FourHourBonus", -100, 100, () => { ConnectionManager.Instance.CommitBonus1(); menu.fourHourBonus.SetActive(false); }, "4-HOUR BONUS", null, false).gameObject;
        menu.twelveHourBonus = Button(ui, "TwelveHourBonus", 100, 100, () => { ConnectionManager.Instance.CommitBonus2(); menu.twelveHourBonus.SetActive(false); }, "12-HOUR BONUS", null, false).gameObject;

        var popup = Obj("DailyBonus", ui, 0, 200);
        var bonus = popup.AddComponent<DailyBonus>();
        // Day i's label sits at -400 + 200i and its arrow 80 to the right, e.g. day 1 at -400 with
        // its arrow at -320; arrows[i] pairs with rewards[i].
        int[] rewards = { 250, 500, 1000, 2000, 4000 };
        bonus.arrows = new GameObject[rewards.Length];
        for (int i = 0; i < rewards.Length; i++)
        {
            Label(popup, -400 + 200 * i, 0, "DAY " + (i + 1) + ": $" + rewards[i], "Day");
            bonus.arrows[i] = Sprite(popup, "Arrow", -320 + 200 * i, 0, "<").gameObject;
        }
        bonus.closeButton = Button(popup, "Close", 0, -60, bonus.CloseButtonClick, "CLOSE");
        // The popup stays hidden until Menu.Start's last Connect callback activates it.
        popup.SetActive(false);
        menu.dailyBonus = popup;
    }

    private static void Slots()
    {
        var ui = Obj("UI Root");
        // SoundManager.Instance finds this object by name; its three AudioSources get no clips
        // here.
        var sound = Obj("SoundManager").AddComponent<SoundManager>();
        sound.spinSound = sound.gameObject.AddComponent<AudioSource>();
        sound.spinStopSound = sound.gameObject.AddComponent<AudioSource>();
        sound.cashOutSound = sound.gameObject.AddComponent<AudioSource>();
        var c = Controller<SlotsGameController>("SlotsGame");

        var reels = Obj("Reels", ui, 0, 100);
        var renderer = reels.AddComponent<ReelRenderer>();
        renderer.reelArea = Obj("ReelArea", reels);
        // A clipping panel 300 high: Host.Inside hides any tile more than 150 above or below
        // ReelArea's origin.
        renderer.reelArea.AddComponent<UIPanel>().height = 300;
        renderer.reelArea.GetComponent<UIPanel>().clipping = true;
        renderer.linesArea = Obj("LinesArea", reels);
        renderer.spaceBetween = 10;
        // Tiles carry TileAnim, whose highlight tints the tile's sprite and then restores white.
        renderer.spritePrefab = Prefab("Tile");
        renderer.spritePrefab.AddComponent<UISprite>();
        renderer.spritePrefab.AddComponent<TileAnim>();
        renderer.linePrefab = Prefab("Line");
        renderer.linePrefab.AddComponent<UITexture>();
        c.reelRenderer = reels;

        // Starts hidden, with no sprite name.
        c.winInfoSprite = Sprite(ui, "WinInfo", 0, 300, "", false);
        c.freeSpinContainer = Obj("FreeSpins", ui, 0, 280, false);
        Label(c.freeSpinContainer, -50, 0, "FREE SPINS:");
        Bind(c.freeSpinContainer, 50, 0, c, "FreeSpinsText");
        c.payTableContainer = Obj("PayTable", ui, 0, -250, false);
        Label(c.payTableContainer, 0, 0, "PAY TABLE: 2 to 5 in a row from the left pay; WILD stands in from the second reel on; 3+ SCATTER give free spins; 3+ BONUS open the bonus game");

        var bar = Obj("Bar", ui, 0, -150);
        Button(bar, "BetDown", -500, 0, c.DecreaseBet, "BET -");
        Bind(bar, -420, 0, c, "BetText");
        Button(bar, "BetUp", -340, 0, c.IncreaseBet, "BET +");
        Label(bar, -250, 0, "WIN");
        Bind(bar, -190, 0, c, "WinText");
        // AutoSpin has neither sprite nor click; its bound child is named Label, so Host.Caption
        // shows the AutoSpinsText value as its caption, and the popup list on the same object,
        // wired to OnAutoSpinValueChange through onChange, is what "pick AutoSpin VALUE" sets.
        c.autoSpinButton = Button(bar, "AutoSpin", 0, 0, null);
        Bind(c.autoSpinButton.gameObject, 0, 0, c, "AutoSpinsText", "Label");
        c.autoSpinButton.gameObject.AddComponent<UIPopupList>().onChange.Add(new EventDelegate(c.OnAutoSpinValueChange));
        // Spin has no caption label, so Caption falls back to its sprite's name or to "Spin".
        c.spinButton = Button(bar, "Spin", 150, 0, c.StartSpin, null, "spinOn");
        c.doubleUpButton = Button(bar, "DoubleUp", 300, 0, c.StartDoubleUpGame, "DOUBLE UP", null, false);
        Button(bar, "PayTableButton", 450, 0, c.switchPayTable, "PAY TABLE");

        var bonusGame = Obj("BonusGame", ui, 0, -60);
        var bonus = bonusGame.AddComponent<BonusGameController>();
        // picks[i] is wired to cards[i], so Card1 calls card1click, Card2 card2click and Card3
        // card3click.
        EventDelegate.Callback[] picks = { bonus.card1click, bonus.card2click, bonus.card3click };
        var cards = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            cards[i] = Button(bonusGame, "Card" + (i + 1), -200 + 200 * i, 0, picks[i], null, "bonusdekiel").gameObject;
            cards[i].AddComponent<BoxCollider>();
            // The card's Label is disabled, so its caption falls back to the sprite or the name
            // until a script enables it.
            Label(cards[i], 0, 0, "").enabled = false;
        }
        bonus.card1 = cards[0];
        bonus.card2 = cards[1];
        bonus.card3 = cards[2];
        Button(bonusGame, "BonusBack", 0, -50, bonus.Back, "COLLECT");
        bonusGame.SetActive(false);
        c.bonusGameContainer = bonusGame;

        var doubleUpGame = Obj("DoubleUpGame", ui, 0, -400);
        var doubleUp = doubleUpGame.AddComponent<DoubleUpGameController>();
        Bind(doubleUpGame, 0, 150, doubleUp, "BetText");
        Button(doubleUpGame, "Red", -300, 80, doubleUp.Win2Red, "RED");
        Button(doubleUpGame, "Black", -150, 80, doubleUp.Win2Black, "BLACK");
        Bind(doubleUpGame, -225, 30, doubleUp, "Win2Text");
        EventDelegate.Callback[] suits = { doubleUp.Win4Club, doubleUp.Win4Heart, doubleUp.Win4Spade, doubleUp.Win4Diamond };
        string[] names = { "Club", "Heart", "Spade", "Diamond" };
        // The four suit buttons sit at x 50, 150, 250 and 350, captioned CLUB, HEART, SPADE and
        // DIAMOND.
        for (int i = 0; i < 4; i++) Button(doubleUpGame, names[i], 50 + 100 * i, 80, suits[i], names[i].ToUpper());
        Bind(doubleUpGame, 200, 30, doubleUp, "Win4Text");
        doubleUp.winContainer = Obj("WinContainer", doubleUpGame, 0, -30);
        doubleUp.winSprite = Sprite(doubleUp.winContainer, "DrawnSuit", 0, 0, "");
        var lastSuits = Obj("LastSuits", doubleUpGame, -150, -90);
        // Grid cells are 60 wide and the children sorted.
        var grid = lastSuits.AddComponent<UIGrid>();
        grid.cellWidth = 60;
        grid.sorted = true;
        var stack = lastSuits.AddComponent<DoubleUpGameCards>();
        stack.cardPrefab = Prefab("Suit");
        stack.cardPrefab.AddComponent<UISprite>();
        Button(doubleUpGame, "DoubleUpBack", 0, -150, doubleUp.Back, "COLLECT");
        doubleUpGame.SetActive(false);
        c.doubleUpGameContainer = doubleUpGame;
    }

    /// <summary>
    /// Builds one hand: a 100-high panel with a card grid, an Edge mark at x -40, and SCORE labels
    /// 70 below.
    /// </summary>
    private static T Deck<T>(GameObject parent, string name, float x, float y) where T : BlackjackDeckController, new()
    {
        var go = Obj(name, parent, x, y);
        go.AddComponent<UIPanel>().height = 100;
        var deck = go.AddComponent<T>();
        deck.cardsGrid = Obj("Cards", go).AddComponent<UIGrid>();
        Label(go, -40, 0, "|", "Edge");
        deck.cardPrefab = Card();
        deck.scoreTitleLabel = Label(go, 0, -70, "SCORE", "ScoreTitle");
        deck.scoreLabel = Label(go, 60, -70, "0", "Score");
        return deck;
    }

    private static void Blackjack()
    {
        var ui = Obj("UI Root");
        var c = Controller<BlackjackGameController>("BlackjackGame");
        c.casinoDeck = Deck<BlackjackCasinoDeckController>(ui, "Dealer", 0, 200);
        // Six hands in three pairs: i/2 picks the pair and an odd i adds "b", so i = 0..5 give 1,
        // 1b, 2, 2b, 3, 3b at x -500, -300, -100, 100, 300, 500; the suffixes keep names such as
        // Minus2b distinct for Host.Find.
        c.playerDeckInitial = new BlackjackPlayerDeckController[6];
        for (int i = 0; i < 6; i++)
        {
            string n = (i / 2 + 1).ToString() + (i % 2 == 0 ? "" : "b");
            var hand = c.playerDeckInitial[i] = Deck<BlackjackPlayerDeckController>(ui, "Hand" + n, -500 + 400 * (i / 2) + 200 * (i % 2), -50);
            GameObject go = hand.gameObject;
            hand.activeIndicator = Sprite(go, "Active", -60, -70, ">");
            hand.betTitleLabel = Label(go, 0, -100, "BET", "BetTitle");
            hand.betLabel = Label(go, 60, -100, "", "Bet");
            hand.winLabelTitle = Label(go, 0, -100, "WIN", "WinTitle");
            hand.winLabel = Label(go, 60, -100, "", "Win");
            hand.insuranceTitleLabel = Label(go, 0, -130, "INSURANCE", "InsuranceTitle");
            hand.insuranceLabel = Label(go, 60, -130, "", "Insurance");
            // The hand's buttons get no click handler here; only the controller's fields are set.
            hand.decreaseButton = Button(go, "Minus" + n, 0, -160, null, "-");
            hand.increaseButton = Button(go, "Plus" + n, 60, -160, null, "+");
            hand.insuranceContainer = Obj("InsuranceAsk", go, 0, -190);
            Label(hand.insuranceContainer, 0, 0, "INSURE?", "Ask");
            hand.insuranceYes = Button(hand.insuranceContainer, "Yes" + n, 60, 0, null, "YES");
            hand.insuranceNo = Button(hand.insuranceContainer, "No" + n, 120, 0, null, "NO");
        }
        var bottom = Obj("BottomPanel", ui, 0, -350);
        var panel = c.bottomPanel = bottom.AddComponent<BlackjackBottomPanelController>();
        // These four buttons also get no click handler here.
        panel.dealButton = Button(bottom, "Deal", -300, 0, null, "DEAL");
        panel.standButton = Button(bottom, "Stand", -100, 0, null, "STAND");
        panel.doubleButton = Button(bottom, "Double", 100, 0, null, "DOUBLE");
        panel.splitButton = Button(bottom, "Split", 300, 0, null, "SPLIT");
        c.winContainer = Obj("WinContainer", ui, 0, 300, false);
    }

    private static void Poker()
    {
        var ui = Obj("UI Root");
        var c = Controller<PokerGameController>("PokerGame");
        var deck = Obj("DeckPanel", ui, -300, 100);
        // The deck panel is 200 high.
        deck.AddComponent<UIPanel>().height = 200;
        c.deckPanel = deck.AddComponent<DeckPanelController>();
        c.deckPanel.cardsGrid = Obj("Cards", deck).AddComponent<UIGrid>();
        c.deckPanel.cardPrefab = Card();
        var bottom = Obj("BottomPanel", ui, 0, -150);
        var panel = c.bottomPanel = bottom.AddComponent<BottomPanelController>();
        Button(bottom, "BetDown", -400, 0, panel.DecreaseBet, "BET -");
        Bind(bottom, -320, 0, panel, "BetText");
        Button(bottom, "BetUp", -240, 0, panel.IncreaseBet, "BET +");
        Label(bottom, -100, 0, "WIN");
        Bind(bottom, -40, 0, panel, "WinText");
        panel.dealButton = Button(bottom, "Deal", 300, 0, panel.Deal, "DEAL");
        c.winContainer = Obj("WinContainer", ui, 0, 250, false);
        // HandName sits inside WinContainer, so it is hidden until the container is activated.
        c.winLabel = Label(c.winContainer, 0, 0, "", "HandName");
    }

    private static void Bingo()
    {
        var ui = Obj("UI Root");
        var c = Controller<BingoGameController>("BingoGame");

        var bar = Obj("NumbersBar", ui, 0, 250);
        // A clipping panel 600 wide: Host.Inside hides balls more than 300 left or right of the
        // bar's origin.
        bar.AddComponent<UIWidget>().width = 600;
        var barPanel = bar.AddComponent<UIPanel>();
        barPanel.width = 600;
        barPanel.clipping = true;
        c.numbersBar = bar.AddComponent<NumbersBarController>();
        var ball = c.numbersBar.numberPrefab = Prefab("Ball");
        // Each ball is 60 wide; its Letter and Number labels at -12 and 12 are 24 apart, more than
        // one unit, so Host.Show prints them two spaces apart.
        ball.AddComponent<UIWidget>().width = 60;
        ball.AddComponent<TweenPosition>();
        Label(ball, -12, 0, "", "Letter");
        Label(ball, 12, 0, "", "Number");

        Label(ui, -200, 200, "B  I  N  G  O", "Header");
        Button(ui, "Bingo", 300, 200, c.BingoButton, "BINGO");
        var card = Obj("BingoCard", ui, -400, 150);
        card.AddComponent<UIWidget>().width = 500;
        card.GetComponent<UIWidget>().height = 250;
        c.bingoCard = card.AddComponent<BingoCardController>();
        // The card controller is handed the game controller back.
        c.bingoCard.bingoController = c;
        Obj("Table", card).AddComponent<UITable>();
        // Number buttons use the Button sprite; their caption Label starts empty.
        var button = c.bingoCard.buttonPrefab = Prefab("Number");
        button.AddComponent<UISprite>();
        button.AddComponent<UIButton>().normalSprite = "Button";
        Label(button, 0, 0, "");

        var map = Obj("NumbersMap", ui, -150, -100);
        map.AddComponent<UIWidget>().width = 300;
        map.GetComponent<UIWidget>().height = 450;
        c.numbersMap = map.AddComponent<NumbersMapController>();
        Obj("Table", map).AddComponent<UITable>();
        var cell = c.numbersMap.numberPrefab = Prefab("Cell");
        cell.AddComponent<UIWidget>();
        Label(cell, 0, 0, "", "Number");
        // Background sits one unit right of Number, so Host.Show joins them: an empty sprite name
        // adds nothing, and a tint adds "*", e.g. "17*".
        Sprite(cell, "Background", 1, 0, "");

        // Result starts hidden, with an empty Outcome label.
        c.resultContainer = Obj("Result", ui, 0, 300, false);
        c.winLabel = Label(c.resultContainer, 0, 0, "", "Outcome");
    }
}
