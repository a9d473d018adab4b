/*
 * Defines the mod's Remix options menu. The constructor binds five colour indices (0 to 7) and
 * four on/off switches to static Configurable fields. Initialize lays out one tab with labels, one
 * slider per spear type and one checkbox per switch, each bound to the Configurable the
 * constructor created, so the menu edits the same values the plugin reads through these static
 * fields. The fields stay null until an instance has been constructed, so the options object must
 * exist before any colour lookup reads .Value.
 */
using Menu.Remix.MixedUI;
using UnityEngine;

namespace SpiritSpearMod
{
    internal sealed class SpiritSpearOptions : OptionInterface
    {
        // 选项存取器
        // 颜色选择器
        public static Configurable<int> colorSpearChoose; // 矛矛
        /// <summary>
        /// Besides the explosive spear's tint, the plugin uses this index for the dynamite colour
        /// and the scavenger bomb colours.
        /// </summary>
        public static Configurable<int> colorExplosiveChoose;// 炸矛
        /// <summary>
        /// The plugin also uses this index to pick the electric tip colour when changeElectricColor
        /// is on.
        /// </summary>
        public static Configurable<int> colorElectricChoose;// 电矛
        public static Configurable<int> colorBugChoose;// 虫矛
        /// <summary>
        /// Picks the needle sprite, whose atlas name is the colour name followed by "sm".
        /// </summary>
        public static Configurable<int> colorSMChoose;// 矛大师


        // 炸矛炸药颜色
        public static Configurable<bool> changeDynamiteColor;
        // 清道夫炸弹
        public static Configurable<bool> changeBombColor;
        // 电矛矛尖颜色
        public static Configurable<bool> changeElectricColor;
        // 矛大师
        public static Configurable<bool> changeSpearMaster;

        // 构造方法 - 用于读取配置文件
        public SpiritSpearOptions()
        {
            // 颜色选择器
            colorSpearChoose = config.Bind("cfgcolorSpearChoose", 0, new ConfigAcceptableRange<int>(0, 7));
            // The range 0 to 7 matches the eight entries of every colour and atlas array in the
            // plugin, which indexes them with Value directly. Widening the range without adding
            // array entries would index past their ends. The default 0 selects the first entry for
            // every spear type.
            colorExplosiveChoose = config.Bind("cfgcolorExplosiveChoose", 0, new ConfigAcceptableRange<int>(0, 7));
            colorElectricChoose = config.Bind("cfgcolorElectricChoose", 0, new ConfigAcceptableRange<int>(0, 7));
            colorBugChoose = config.Bind("cfgcolorBugChoose", 0, new ConfigAcceptableRange<int>(0, 7));
            colorSMChoose = config.Bind("cfgcolorSMChoose", 0, new ConfigAcceptableRange<int>(0, 7));

            // 开关
            changeDynamiteColor = config.Bind("cfgchangeDynamiteColor", true);
            // The key strings are the names the values are saved under, so a renamed key is read
            // back as its default.
            changeBombColor = config.Bind("cfgchangeBombColor", true);
            changeElectricColor = config.Bind("cfgchangeElectricColor", true);
            // Off by default, unlike the other three. In the plugin, only the trail code reads
            // this switch, to decide whether needles emit smoke.
            changeSpearMaster = config.Bind("cfgchangeSpearMaster", false);
        }

        //start initiate 初始化 - 构建界面UI
        public override void Initialize()
        {
            // The base call runs first, and then Tabs is replaced with a single tab, so every
            // element built below must be passed to Tabs[0].AddItems or it will not appear.
            base.Initialize();
            this.Tabs = new OpTab[]
            {
                new OpTab(this, "设置")
            };

            // Larger y is higher on the page: the title at 560 sits above the author line at 520,
            // and the rows below step downward.
            OpLabel titleLabel = new OpLabel(20f, 560f, "精灵矛美化模组", true);
            OpLabel authorLabel = new OpLabel(20f, 520f, "MOD制作：示例作者（SpiritSpears by Sample Modder）", false);
            OpLabel qqMailLabel = new OpLabel(20f, 480f, "QQ邮箱：sample_modder@mail.example", false);
            OpLabel gmailLabel = new OpLabel(20f, 460f, "Gmail: samplemodder@mail.example", false);

            //精灵预览标题
            float yTitle = 420f; // 标题的Y坐标
            // The column headings sit about 43 units apart, close to 300/7. The eight colour names
            // therefore spread over the 300-wide sliders, which start at x 150 and end at 450,
            // matching slider values 0 to 7.
            OpLabel defaultLabel = new OpLabel(135f, yTitle, "默认", false);
            OpLabel redLabel = new OpLabel(185f, yTitle, "红", false);
            OpLabel orangeLabel = new OpLabel(228f, yTitle, "橙", false);
            OpLabel yellowLabel = new OpLabel(271f, yTitle, "黄", false);
            OpLabel greenLabel = new OpLabel(313f, yTitle, "绿", false);
            OpLabel blueLabel = new OpLabel(356f, yTitle, "蓝", false);
            OpLabel purpleLabel = new OpLabel(401f, yTitle, "紫", false);
            OpLabel pinkLabel = new OpLabel(445f, yTitle, "粉", false);

            // The second heading row is 20 units lower and holds the English names, with x nudged
            // left for longer words such as "orange" and "purple".
            yTitle = yTitle - 20f;
            OpLabel defaultLabel2 = new OpLabel(132f, yTitle, "default", false);
            OpLabel redLabel2 = new OpLabel(185f, yTitle, "red", false);
            OpLabel orangeLabel2 = new OpLabel(220f, yTitle, "orange", false);
            OpLabel yellowLabel2 = new OpLabel(265f, yTitle, "yellow", false);
            OpLabel greenLabel2 = new OpLabel(310f, yTitle, "green", false);
            OpLabel blueLabel2 = new OpLabel(355f, yTitle, "blue", false);
            OpLabel purpleLabel2 = new OpLabel(395f, yTitle, "purple", false);
            OpLabel pinkLabel2 = new OpLabel(440f, yTitle, "pink", false);

            //矛标题
            float xSpear = 90f; // 矛标题的X坐标
            // The row labels start at 365 and each row drops 30, giving 365, 335, 305, 275 and
            // 245. Each label is 5 above its slider.
            float yTitle2 = 365f; // 矛标题的Y坐标
            // 90 + 380 = 470 puts the English names just right of the sliders' end at 450.
            float xEffect = xSpear + 380; // 效果标题的X坐标
            OpLabel spearLabel = new OpLabel(xSpear, yTitle2, "矛", false);
            OpLabel explosiveLabel = new OpLabel(xSpear, yTitle2 - 30f, "炸矛", false);
            OpLabel electricLabel = new OpLabel(xSpear, yTitle2 - 30f - 30f, "电矛", false);
            OpLabel bugLabel = new OpLabel(xSpear, yTitle2 - 30f - 30f - 30f, "虫矛", false);
            OpLabel spearMasterLabel = new OpLabel(xSpear, yTitle2 - 30f - 30f - 30f - 30f, "矛大师", false);

            OpLabel spearLabel2 = new OpLabel(xEffect, yTitle2, "spear", false);
            OpLabel explosiveLabel2 = new OpLabel(xEffect, yTitle2 - 30f, "explosive", false);
            OpLabel electricLabel2 = new OpLabel(xEffect, yTitle2 - 30f - 30f, "electric", false);
            OpLabel bugLabel2 = new OpLabel(xEffect, yTitle2 - 30f - 30f - 30f, "fire/bug", false);
            OpLabel spearMasterLabel2 = new OpLabel(xEffect, yTitle2 - 30f - 30f - 30f - 30f, "spearmaster", false);


            // 颜色选择滑块
            OpSlider sliderSpear = new OpSlider(colorSpearChoose, new Vector2(150f, 360f), 300, false);
            OpSlider sliderExplosive = new OpSlider(colorExplosiveChoose, new Vector2(150f, 360f - 30), 300, false);
            OpSlider sliderElectric = new OpSlider(colorElectricChoose, new Vector2(150f, 360f - 30 - 30), 300, false);
            OpSlider sliderBug = new OpSlider(colorBugChoose, new Vector2(150f, 360f - 30 - 30 - 30), 300, false);
            OpSlider sliderSM = new OpSlider(colorSMChoose, new Vector2(150f, 360f - 30 - 30 - 30 - 30), 300, false);

            //开关 

            float x = 20f;
            // The switch rows step down by 50, giving 180, 130, 80 and 30. Each row's Chinese
            // label sits 10 above and its English label 10 below the box's y, shifted 30 to the
            // right of the box.
            float y = 180f;
            OpCheckBox checkDynamiteColor = new OpCheckBox(changeDynamiteColor, x, y);
            OpLabel checkDynamiteColorLabel = new OpLabel(x + 30f, y + 10f, "改变炸矛的炸药颜色", false);
            OpLabel checkDynamiteColorLabelEn = new OpLabel(x + 30f, y - 10f, "Change the color of explosive spear's dynamite", false);

            y -= 50f;
            OpCheckBox checkBombColor = new OpCheckBox(changeBombColor, x, y);
            OpLabel checkBombColorLabel = new OpLabel(x + 30f, y + 10f, "改变炸弹的颜色", false);
            OpLabel checkBombColorLabelEn = new OpLabel(x + 30f, y - 10f, "Change the color of scavengers' explosive bomb", false);

            y -= 50f;
            OpCheckBox checkElectricColor = new OpCheckBox(changeElectricColor, x, y);
            OpLabel checkElectricColorLabel = new OpLabel(x + 30f, y + 10f, "改变电矛的矛尖颜色", false);
            OpLabel checkElectricColorLabelEn = new OpLabel(x + 30f, y - 10f, "Change the color of electric spear's spearhead", false);

            y -= 50f;
            OpCheckBox checkSpearMaster = new OpCheckBox(changeSpearMaster, x, y);
            OpLabel checkSpearMasterLabel = new OpLabel(x + 30f, y + 10f, "改变矛大师的矛为精灵矛", false);
            OpLabel checkSpearMasterLabelEn = new OpLabel(x + 30f, y - 10f, "Change the SpearMaster's spears to spirit spear", false);

            //   final end 将元素添加到界面

            //  Tab用于切换不同的标签页
            this.Tabs[0].AddItems(
                titleLabel, authorLabel,
                // 精灵预览标题
                defaultLabel, redLabel, orangeLabel, yellowLabel, greenLabel, blueLabel, purpleLabel, pinkLabel,
                defaultLabel2, redLabel2, orangeLabel2, yellowLabel2, greenLabel2, blueLabel2, purpleLabel2, pinkLabel2,

                sliderSpear, sliderExplosive, sliderElectric, sliderBug, sliderSM,
                checkDynamiteColor, checkElectricColor, checkSpearMaster, checkBombColor,
                checkDynamiteColorLabel, checkDynamiteColorLabelEn, checkElectricColorLabel, checkElectricColorLabelEn, checkSpearMasterLabel, checkSpearMasterLabelEn, checkBombColorLabel, checkBombColorLabelEn,

                //矛标题
                spearLabel, explosiveLabel, electricLabel, bugLabel, spearMasterLabel, // 矛标题

                //效果标题
                spearLabel2, explosiveLabel2, electricLabel2, bugLabel2, spearMasterLabel2,
                qqMailLabel, gmailLabel
            );
        }
        //end initiate 
    }
}
