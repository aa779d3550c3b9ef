// The stand-in player's scenes: builds in code the objects, components and serialized values that
// the Unity scenes would hold (engine scenes and prefabs are not written as files). Art is blank
// placeholders with names.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    internal static class SceneBuilder
    {
        /// <summary>Builds the named scene; false when the build has no such scene.</summary>
        internal static bool Build(string scene)
        {
            switch (scene)
            {
                case "Game":
                    BuildGame();
                    return true;
                case "Entry":
                    new GameObject("Entry").AddComponent<Entry>();
                    return true;
                case "AnalyticsEntry":
                    new GameObject("AnalyticsEntry").AddComponent<AnalyticsEntry>();
                    return true;
                default:
                    return false;
            }
        }

        static void BuildGame()
        {
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<UIManager>();
            Transform c = canvas.transform;
            Lobby(c);
            Difficulty(c);
            Checkpoints(c);
            Game(c);
            Pause(c);
            GameOver(c);
            LoadTips(c);
            Help(c);
            Shop(c);
            Message(c, "UI_PurchaseSuccess", "购买成功");
            Message(c, "UI_PurchaseFailed", "购买失败");
            UnlockProp(c);
            Loading(c);

            new GameObject("ApplicationMain").AddComponent<ApplicationMain>();
            GameObject sdk = new GameObject("SDKTool");
            sdk.AddComponent<SDKTool>();
            sdk.AddComponent<ZYRateGate>();
            new GameObject("AndroidSDK").AddComponent<AndroidSDK>();
            var fk = new GameObject("FKSDK").AddComponent<Share.FKSDK>();
            Set(fk, "picDefault", Placeholder("picDefault", 540, 960, new Color(1, 1, 1)));
            Set(fk, "default1", Placeholder("default1", 500, 200, new Color(0.2f, 0.6f, 1f)));
        }

        static void Lobby(Transform canvas)
        {
            Transform bg = UIScreen<UI_Lobby>(canvas, "UI_Lobby");
            Label(bg, "Title", "五子连珠");
            Btn(bg, "ClassicBtn", "经典模式");
            Btn(bg, "CheckpointBtn", "关卡模式");
            Btn(bg, "RankingBtn", "排行榜");
            Btn(bg, "ShopBtn", "商店");
            Btn(bg, "HelpBtn", "帮助");
            Btn(bg, "FreeGoldBtn", "免费金币");
            Transform gold = Node(bg, "Gold");
            Btn(gold, "GoldBtn", "+");
            Label(Node(gold, "GoldValue"), "Text", "");
        }

        static void Difficulty(Transform canvas)
        {
            Transform bg = UIScreen<UI_GameDifficulty>(canvas, "UI_GameDifficulty");
            Btn(bg, "PrimaryBtn", "初级");
            Btn(bg, "IntermediateBtn", "中级");
            Btn(bg, "SeniorBtn", "高级");
            Btn(bg, "GoBack", "返回");
        }

        static void Checkpoints(Transform canvas)
        {
            Transform bg = UIScreen<UI_GameCheckpoint>(canvas, "UI_GameCheckpoint");
            Label(bg, "Title", "关卡模式");
            Transform page = Node(bg, "Page");
            ((RectTransform)page).sizeDelta = new Vector2(800, 1200);
            Transform page1 = Node(page, "Page1");
            Transform page2 = Node(page, "Page2");
            // The second page waits off screen, to the right, until a flip brings it in.
            page2.localPosition = new Vector3(Screen.width, 0, 0);
            foreach (Transform p in new[] { page1, page2 })
            {
                p.gameObject.AddComponent<GridLayoutGroup>();
                for (int i = 0; i < GameDefine.checkpointCountByPage; i++)
                    CheckpointItem(p, "Checkpoint" + i);
            }
            Transform spot = Node(bg, "PageSpot");
            for (int i = 0; i < 2; i++)
            {
                Transform dot = Node(spot, "Spot" + i);
                dot.gameObject.AddComponent<Image>().sprite = new Sprite("spot_dark");
                Label(dot, "Light", "●").gameObject.SetActive(false);
            }
            Btn(bg, "PreviousBtn", "上一页");
            Btn(bg, "NextBtn", "下一页");
            Btn(bg, "GoBack", "返回");

            var fit = page.gameObject.AddComponent<FitCheckpoint>();
            fit.page = (RectTransform)page;
            fit.page1 = page1;
            fit.page2 = page2;
            fit.PageSpot = spot;
            var move = page.gameObject.AddComponent<MoveObject>();
            move.page = new[] { page1, page2 };
            move.tweenTime = 0.5f;
            move.tweenEndingTime = 0.5f;
            move.tweenEndingOffset = 0.1f;
            Set(move, "index", 0);
            // The page overshoots a little after a flip and settles back.
            Set(move, "curve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.3f, -0.5f), new Keyframe(1, 0)));
        }

        /// <summary>A level: its Unlock button, a Lock and a Star; UI_GameCheckpoint fills the number.</summary>
        static void CheckpointItem(Transform page, string name)
        {
            Transform item = Node(page, name);
            item.gameObject.AddComponent<Checkpoint>();
            Btn(item, "Unlock", "");
            Transform lockNode = Node(item, "Lock");
            lockNode.gameObject.AddComponent<Image>().sprite = new Sprite("lock");
            Label(lockNode, "Text", "");
            Label(item, "Star", "★").gameObject.SetActive(false);
        }

        static void Game(Transform canvas)
        {
            Transform bg = UIScreen<UI_Game>(canvas, "UI_Game");
            Label(bg, "ModelText", "");
            Transform score = Label(bg, "Score", "0").transform;
            Tween(score.gameObject, TweenType.Once, TweenObjType.Scale, Vector3.one, Vector3.one * 1.3f, 0.2f);
            Label(Node(bg, "Gold"), "Text", "");
            Btn(bg, "PauseBtn", "暂停");
            Tween(Btn(bg, "FreeGoldBtn", "免费金币").gameObject, TweenType.PingPong, TweenObjType.Rotation, new Vector3(0, 0, -15), new Vector3(0, 0, 15), 0.3f);
            Btn(bg, "ShopBtn", "商店");
            Btn(bg, "HelpBtn", "帮助");
            Label(bg, "TipsText", "").gameObject.SetActive(false);
            Label(bg, "PropText", "").gameObject.SetActive(false);
            Transform helpTips = Node(bg, "HelpTips");
            Label(helpTips, "Text", "先点击一个球，再点击一个空格，球会沿着空格走过去");
            Tween(helpTips.gameObject, TweenType.PingPong, TweenObjType.Scale, Vector3.one, Vector3.one * 1.1f, 0.5f);
            helpTips.gameObject.SetActive(false);

            Transform map = Node(bg, "Map");
            ((RectTransform)map).sizeDelta = new Vector2(1000, 1050);
            Transform grids = Node(map, "Grids");
            grids.gameObject.AddComponent<GridLayoutGroup>();
            grids.gameObject.AddComponent<GridManager>();
            Transform grid = Node(grids, "Grid");
            grid.gameObject.AddComponent<Image>();
            grid.gameObject.AddComponent<Button>();
            grid.gameObject.AddComponent<Grid>();
            Transform halo = Node(grid, "Halo");
            halo.gameObject.AddComponent<Image>().sprite = new Sprite("halo");
            var haloTween = halo.gameObject.AddComponent<TweenScale>();
            haloTween.from = Vector3.one * 0.5f;
            haloTween.to = Vector3.one * 1.2f;
            haloTween.duration = 0.3f;
            halo.gameObject.SetActive(false);

            Transform next = Node(bg, "NextBalls");
            next.gameObject.AddComponent<GridLayoutGroup>();
            Transform balls = Node(map, "Balls");
            var ballManager = balls.gameObject.AddComponent<BallManager>();
            ballManager.nextBallNode = next;
            ballManager.ballType = new Sprite[7];
            for (int i = 0; i < 7; i++) ballManager.ballType[i] = new Sprite("ball_" + i);
            Transform ball = Node(balls, "Ball");
            ball.gameObject.AddComponent<Image>();
            ball.gameObject.AddComponent<Ball>().position_End = score;
            Tween(ball.gameObject, TweenType.PingPong, TweenObjType.Scale, Vector3.one, Vector3.one * 0.8f, 0.4f);
            ball.gameObject.SetActive(false);

            var fit = map.gameObject.AddComponent<FitNode>();
            fit.img = bg.GetComponent<Image>();
            fit.mapRoot = (RectTransform)map;
            fit.mapGrid = (RectTransform)grids;
            fit.ballGrid = (RectTransform)next;
            fit.ball = (RectTransform)ball;

            Transform props = Node(bg, "Props");
            props.gameObject.AddComponent<PropManager>();
            foreach (var prop in new[] { ("BallProp", "消除一个"), ("BallTypeProp", "消除颜色"), ("ChangeProp", "交换") })
                Tween(Btn(props, prop.Item1, prop.Item2).gameObject, TweenType.PingPong, TweenObjType.Scale, Vector3.one, Vector3.one * 1.2f, 0.4f);
        }

        static void Pause(Transform canvas)
        {
            Transform bg = UIScreen<UI_Pause>(canvas, "UI_Pause");
            Label(bg, "Title", "暂停");
            Btn(bg, "ContinueBtn", "继续");
            Btn(bg, "RestartBtn", "重新开始");
            Btn(bg, "SaveBtn", "存档退出");
            Btn(bg, "GoldBtn", "免费金币");
            Btn(bg, "RankingBtn", "排行榜");
            Btn(bg, "RateBtn", "评价");
            Label(bg, "Score", "");
        }

        static void GameOver(Transform canvas)
        {
            Transform bg = UIScreen<UI_GameOver>(canvas, "UI_GameOver");
            Label(bg, "HighScore", "");
            Label(bg, "Score", "");
            Node(bg, "LightStar");
            Node(bg, "DarkStar");
            Btn(bg, "GoBackBtn", "返回");
            Btn(bg, "RestartBtn", "重新开始");
            Btn(bg, "RankingBtn", "排行榜");
            Transform win = Node(bg, "Win");
            Label(win, "Text", "过关成功");
            Btn(win, "Level", "下一关");
            Label(Node(bg, "Over"), "Text", "游戏结束");
            Transform loser = Node(bg, "Loser");
            Label(loser, "Text", "过关失败");
            Btn(loser, "Level", "再来一次");
        }

        static void LoadTips(Transform canvas)
        {
            Transform root = Node(UIScreen<UI_LoadTips>(canvas, "UI_LoadTips"), "Root");
            Label(root, "Text", "是否继续上次的游戏?");
            Btn(root, "NewGame", "新游戏");
            Btn(root, "SaveGame", "继续");
        }

        static void Help(Transform canvas)
        {
            Transform bg = UIScreen<UI_Help>(canvas, "UI_Help");
            var help = bg.parent.GetComponent<UI_Help>();
            Btn(bg, "GoBack", "返回");
            help.text = Label(bg, "Text", "点击一个球，再点击一个空格移动；同色五个或以上连成一线即可消除");
            help.PrimaryText = Label(bg, "PrimaryText", "初级：5种颜色，球可直接移动");
            help.IntermediateText = Label(bg, "IntermediateText", "中级：6种颜色，需要有路径");
            help.SeniorText = Label(bg, "SeniorText", "高级：7种颜色，需要有路径");
            help.PropText = Label(bg, "PropText", "道具：消除一个球、消除一种颜色、交换两个球");
        }

        static void Shop(Transform canvas)
        {
            Transform bg = UIScreen<UI_Shop>(canvas, "UI_Shop");
            var shop = bg.parent.GetComponent<UI_Shop>();
            var purchase = bg.parent.gameObject.AddComponent<PurchaseManager>();
            Btn(bg, "GoBack", "返回");
            int[] gold = { 10, 25, 60, 130, 300 };
            int[] price = { 6, 12, 25, 50, 98 };
            shop.configs = new UI_Shop.Config[gold.Length];
            shop.recharge = new Transform[gold.Length];
            purchase.idList = new string[gold.Length];
            Transform packs = Node(bg, "Packs");
            for (int i = 0; i < gold.Length; i++)
            {
                shop.configs[i] = new UI_Shop.Config { gold = gold[i], price = price[i], commodityId = "com.colorlines.gold" + gold[i] };
                purchase.idList[i] = shop.configs[i].commodityId;
                Transform pack = Node(packs, "Pack" + i);
                Label(pack, "Reward", "");
                Transform buy = Btn(pack, "Price", "").transform;
                buy.Find("Text").name = "Price";
                shop.recharge[i] = pack;
            }
        }

        static void Message(Transform canvas, string name, string text)
        {
            Transform root = Node(UIScreen<UI_PurchaseSuccess>(canvas, name), "Root");
            Label(root, "Text", text);
            Btn(root, "Close", "关闭");
        }

        static void UnlockProp(Transform canvas)
        {
            Transform root = Node(UIScreen<UI_UnlockProp>(canvas, "UI_UnlockProp"), "Root");
            Label(root, "Title", "解锁新道具");
            Label(root, "Content", "");
            Transform prop = Node(root, "Prop");
            Label(prop, "BallProp", "消除一个");
            Label(prop, "BallTypeProp", "消除颜色");
            Label(prop, "ChangeProp", "交换");
            Btn(root, "TrialBtn", "试用");
        }

        static void Loading(Transform canvas)
        {
            Transform bg = UIScreen<UI_Loading>(canvas, "UI_Loading");
            var loading = bg.parent.GetComponent<UI_Loading>();
            Label(bg, "Text", "加载中");
            loading.light = new GameObject[8];
            for (int i = 0; i < loading.light.Length; i++)
            {
                loading.light[i] = Node(bg, "Light" + i).gameObject;
                loading.light[i].AddComponent<Image>().sprite = new Sprite("light");
                loading.light[i].SetActive(false);
            }
            loading.timeLimit = 0.1f;
        }

        /// <summary>A screen under the canvas with its script and a background node BG.</summary>
        static Transform UIScreen<T>(Transform canvas, string name) where T : AUIBase
        {
            Transform screen = Node(canvas, name);
            screen.gameObject.AddComponent<T>();
            Transform bg = Node(screen, "BG");
            bg.gameObject.AddComponent<Image>().sprite = new Sprite(name + "_bg");
            return bg;
        }

        internal static Transform Node(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        internal static Text Label(Transform parent, string name, string text)
        {
            var label = Node(parent, name).gameObject.AddComponent<Text>();
            label.text = text;
            return label;
        }

        /// <summary>A button: an Image that takes clicks, the Button, and a child Text with its label.</summary>
        internal static Button Btn(Transform parent, string name, string label)
        {
            GameObject go = Node(parent, name).gameObject;
            // Unity's Sprite has no public constructor and is made with Sprite.Create from a
            // texture; here a sprite is built from nothing but a name, the button's own.
            go.AddComponent<Image>().sprite = new Sprite(name);
            Label(go.transform, "Text", label);
            return go.AddComponent<Button>();
        }

        static void Tween(GameObject go, TweenType type, TweenObjType objType, Vector3 from, Vector3 to, float time)
        {
            var tween = go.AddComponent<BasicTween>();
            tween.tweenType = type;
            tween.objType = objType;
            tween.from = from;
            tween.to = to;
            tween.timeLength = time;
            tween.curve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
        }

        static Texture2D Placeholder(string name, int width, int height, Color color)
        {
            var texture = new Texture2D(width, height) { name = name };
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    texture.SetPixel(x, y, color);
            return texture;
        }

        internal static void Set(object target, string field, object value)
        {
            // Unity writes private serialized fields like these when it loads a scene or prefab;
            // here reflection writes them instead, matching a public or non-public instance field
            // by its exact name. A name with no such field makes GetField return null, so the
            // SetValue call throws a NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
