// 替身：外部界面库 WUL.Forms 的皮肤图片表。皮肤不加载：ImageList 保持调用方放进去的图片。
using System.ComponentModel;
using System.Windows.Forms;

namespace WUL.Forms
{
    public class WSSkinImageList : Component
    {
        public ImageList ImageList { get; set; }
        public string SkinName { get; set; }
    }
}
