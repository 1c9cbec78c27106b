/*
 * Static lookups for the friends by index 0 to 10: sprite, display name and multi-line profile
 * text. Index 10 and any value outside 0 to 9 fall to the default name and profile, while the
 * sprite path is built from the index itself.
 */
using UnityEngine;

public class FriendDataUtils {
	
	/// <summary>
	/// Indexes run from 0 to FRIEND_NUM - 1.
	/// </summary>
	public const int FRIEND_NUM = 11;

	public static Sprite GetFriendSprite (int friendIndex){
		// Resource names are one-based and padded to two digits: index 0 loads action_chara_01 and
		// index 10 loads action_chara_11, which needs no padding.
		return Resources.Load<Sprite>("Textures/action_chara_" + (string.Empty + (friendIndex + 1)).PadLeft (2,'0'));
	}

	public static string GetFriendName (int friendIndex){
		
		// Names follow the same index order as the sprites and profiles.
		switch (friendIndex) {
		case 0:
			return "フウちゃん";
		case 1:
			return "キンちゃん";
		case 2:
			return "カモさん";
		case 3:
			return "タマリン長老";
		case 4:
			return "シロガオ";
		case 5:
			return "シロヘラ女子部";
		case 6:
			return "チベさん";
		case 7:
			return "ピーちゃん";
		case 8:
			return "ハッシー";
		case 9:
			return "ヒメちゃん";
		default:
			return "ばなもん";
		}
	}
	
	public static string GetFriendExplanation (int friendIndex){

		// Each profile is one string split by \n: the species first, then one or more size and
		// origin lines, then a descriptive paragraph.
		switch (friendIndex) {
		case 0:
			return "ゴクラクチョウ\n体長：24cmくらい\n出身：ニューギニア島とか\nフウチョウの仲間で、雄の成鳥が美しい飾り羽を持っている。繁殖期に多彩な求愛ダンスを踊ることで知られており、羽を広げた姿が顔に見えたり見えなかったり。";
		case 1:
			return "キンカジュー\n全長：40cm〜60cmくらい\n体重：2〜4kgくらい\n出身：中央アメリカとか\n一見猿のような、どこか奇妙で愛らしいアライグマの一種らしい。長〜い尻尾と長〜い舌を持ち、果物が大好物。蜂蜜も好きで、別名ハニーベアとも呼ばれることもある。";
		case 2:
			return "カモノハシ\n全長：最大60cmくらい\n体重：1〜3kgくらい\n出身：オーストラリアとか\n哺乳類、鳥類、爬虫類の遺伝子を寄せ集めたような、学術的には非常に希少な種であり、「生きた化石」と呼ばれている。哺乳類でありながら卵を産む、とても珍しい哺乳動物らしい。";
		case 3://タマリンチョウロウ
			return "エンペラータマリン\n体長：25cmくらい（尾は含まず）\n体重：300〜400gくらい\n出身：ペルーとか\nアマゾンの熱帯林などに分布しているオマキザル科のサルで、口には特徴的な白く立派なヒゲが生えている。鋭い爪を使って、樹木を垂直に移動するなんてこともできるらしい。";
		case 4://シロガオサキ
			return "シロガオサキ\n体長：35cmくらい\n体重：2kgくらい\n出身：ブラジルとか\nとてもミステリアスな姿をしたサキというサルの仲間らしい。オスは白い顔にとぼけた表情で、長くふっさふさの尻尾を持つ。樹上生活の専門家で、滅多に木から降りてくることはないという。";
		case 5://シロヘラ
			return "シロヘラコウモリ\n体長：5cmくらい\n体重：5gくらい\n出身：コスタリカとか\n世界で唯一の白いコウモリらしい。その愛くるしい姿は『密林の毛玉』とも呼ばれている。たくさんのメスが寄り添って生活しているんだとか。";
		case 6://チベスナギツネ
			return "チベットスナギツネ\n体長：50〜70cmくらい\n体重：3〜6kgくらい\n出身：チベット高原とか\n特徴的な四角形の顔で、なんともいえない乾いた表情をしている。外敵はその頭部だけを見て強そうに思ってしまうようだ。2006年に初めて撮影に成功したらしい。";
		case 7:
			return "ナキガエル\n体長：5cmくらい\n出身：南アフリカとか\n砂漠に住む丸っこいカエル。高い周波数の特徴的な声でピーピー鳴く。後ろ足を使って砂を掘りながら、地面の下で生活しているらしい。";
		case 8:
			return "ハシビロコウ\n全長120〜145cmくらい\n体重：5kgくらい\n出身：アフリカとか\nじっとしている事が多く、獲物を狙うときはずーーーーっと動かない。消化には数時間を要し、その作業に１日に消費するエネルギーの30％を費やすと言われている。孤独を好む。";
		case 9:
			return "ヒメアルマジロ\n体長：10cmくらい\n体重：0.1kgくらい\n出身：アルゼンチンとか\nピンクフェアリーアルマジロと呼ばれるアルマジロ科の最小種らしい。フェアリーの名の通り生態は謎に包まれており、あまりにも発見しにくいため、情報不足なのだとか。";
		default:
			return "ホシバナモグラ\n体長：12cmくらい\n体重：40〜85gくらい\n出身：アメリカとか\n花のような鼻は敏感な触覚器で、22本の突起でできているらしい。この鼻が退化した目の代わりを果たしていて、普通のモグラよりもアクティブに動くという。食欲旺盛である。";
		}
	}
}
