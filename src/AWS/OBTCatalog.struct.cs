/*
 * Lists station categories as named integer codes: 65 through 79, plus 83 and 84.
 */
namespace BELMEREL.AWS
{
    public enum OBTCatalog
    {
         全部=84,
         国家站=65,
         区域站=66,
         沿海区域站=67,
         区域梯度观测站=68,
         海岛自动站=69,
         广州范围热岛观测站=70,
         浮标站=71,
         石油平台=72,
         土壤自动站=73,
         沿海梯度观测塔=74,
         能见度站=75,
         探空站=76,
         粤港澳合作=77,
         香港澳门自动站=78,
         水文站=79,
         灰霾预报站=83
    }
}
