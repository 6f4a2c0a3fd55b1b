/*
 * Keeps program genre names for three tuner sources (ground, BS and CS), and converts the content
 * nibble codes 0–15 into readable text. Each source has a 16-entry table of level-1 names and a
 * 16×16 table of level-2 names indexed [level1, level2]. Each of those tables also has a short OSD
 * counterpart. initializeGenreCode fills all twelve tables from one built-in set of names and
 * resets the three version numbers. addProgramGenre1 and addProgramGenre2 overwrite a single slot
 * and derive its OSD text. The get methods read a slot back. CS1 and CS2 share the CS tables.
 * Until initializeGenreCode runs, every slot is null, so the get methods return null.
 */
using System;
using System.Collections.Generic;

namespace Ixtevik.GenreController
{
	/// <summary>
	/// APIの戻り値。S_OK表記は，C++のチューナードライバ等からの呼び出しの都合
	/// のため，一応の後方互換性維持のため
	/// </summary>
	/// <remarks>
	/// <para>戻り値は以下の通り。(呼び出し時の必要工数簡略化を優先して戻り値の形式
	/// を帰ることも考えたが，APIの都合上引数を増やすことができないため，現在の形式
	/// としている)<br/>
	/// 0:成功<br/>
	/// 1:失敗</para>
	/// </remarks>
	public class GenreCodeController
	{
        /// <summary>
        /// 処理成功
        /// </summary>
        public static readonly int S_OK = 0;

        /// <summary>
        /// 処理失敗
        /// </summary>
        public static readonly int S_FALSE = 1;

        /// <summary>
        /// StrYe16で使用している文字列の初期値
        /// </summary>
        private string[] groundProgramGenre1 = new String[16];

        /// <summary>
        /// StrYe16*16で使用している文字列の初期値
        /// </summary>
        private string[,] groundProgramGenre2 = new String[16, 16];

        /// <summary>
        /// StrYe16で使用している文字列の初期値
        /// </summary>
        private string[] groundOSDProgramGenre1 = new String[16];

        /// <summary>
        /// StrYe16*16で使用している文字列の初期値
        /// </summary>
        private string[,] groundOSDProgramGenre2 = new String[16, 16];

        /// <summary>
        /// BS関連：StrYe16で使用している文字列の初期値
        /// </summary>
        private string[] bsProgramGenre1 = new String[16];

        /// <summary>
        /// BS関連：StrYe16*16で使用している文字列の初期値
        /// </summary>
        private string[,] bsProgramGenre2 = new String[16, 16];

        /// <summary>
        /// BS関連：StrYe16で使用している文字列の初期値
        /// </summary>
        private string[] bsOSDProgramGenre1 = new String[16];

        /// <summary>
        /// BS関連：StrYe16*16で使用している文字列の初期値
        /// </summary>
        private string[,] bsOSDProgramGenre2 = new String[16, 16];

        /// <summary>
        /// CS関連：StrYe16で使用している文字列の初期値
        /// </summary>
        private string[] csProgramGenre1 = new String[16];

        /// <summary>
        /// CS関連：StrYe16*16で使用している文字列の初期値
        /// </summary>
        private string[,] csProgramGenre2 = new String[16, 16];

        /// <summary>
        /// CS関連：StrYe16で使用している文字列の初期値
        /// </summary>
        private string[] csOSDProgramGenre1 = new String[16];

        /// <summary>
        /// CS関連：StrYe16*16で使用している文字列の初期値
        /// </summary>
        private string[,] csOSDProgramGenre2 = new String[16, 16];

        /// <summary>
        /// Ground Genreバージョン
        /// </summary>
        private ushort groundGenreVersion = 0;

        /// <summary>
        /// BS Genreバージョン
        /// </summary>
        private ushort bsGenreVersion = 0;

        /// <summary>
        /// CS Genreバージョン
        /// </summary>
        private ushort csGenreVersion = 0;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GenreCodeController()
		{
		}

        /// <summary>
        /// 地上用ジャンル情報のバージョン（メタ情報）のプロパティ<br/>
        /// </summary>
        public ushort GroundGenreVersion
        {
            // Returns the value most recently given to the setter. It is 0 after construction and
            // again after each initializeGenreCode call.
            get
            {
                return groundGenreVersion;
            }
            // Stores any ushort from 0 to 65535 without checking it. Nothing in this class reads
            // the value to choose table contents, so it is metadata kept only for callers.
            set
            {
                groundGenreVersion = value;
            }
        }

        /// <summary>
        /// BS用ジャンル情報のバージョン（メタ情報）のプロパティ<br/>
        /// </summary>
        public ushort BsGenreVersion
        {
            // Returns the last value set, or 0 after construction or after initializeGenreCode. It
            // is independent of the ground and CS versions.
            get
            {
                return bsGenreVersion;
            }
            // Accepts any ushort as given. The BS name tables are not touched, so the version can
            // change without the tables changing.
            set
            {
                bsGenreVersion = value;
            }
        }

        /// <summary>
        /// CS用ジャンル情報のバージョン（メタ情報）のプロパティ<br/>
        /// </summary>
        public ushort CsGenreVersion
        {
            // One value covers both CS1 and CS2, because those two sources share the same CS
            // tables in this class.
            get
            {
                return csGenreVersion;
            }
            // Stores the value unchecked. initializeGenreCode overwrites it with 0, so set it
            // after initialization if it must be kept.
            set
            {
                csGenreVersion = value;
            }
        }

        /// <summary>
        /// 地上波用ContentNibble.contentNibbleLevel1の大分類のプロパティ<br/>
        /// </summary>
        public string[] GroundProgramGenre1
        {
            // Hands out the live array, not a copy. Writing an element through it changes what
            // getProgramGenre1(GROUND, …) returns, but skips the 20-character check and leaves the
            // matching OSD entry unchanged.
            get
            {
                return this.groundProgramGenre1;
            }

            // Replaces the array reference only. groundOSDProgramGenre1 keeps its old text, so
            // full and OSD names can stop matching. addProgramGenre1 and getProgramGenre1 index
            // this array with 0–15, so it needs at least 16 elements. A later initializeGenreCode
            // call replaces it again with a fresh copy of the built-in names.
            set
            {
                this.groundProgramGenre1 = value;
            }
        }

        /// <summary>
        /// BS用ContentNibble.contentNibbleLevel1の大分類のプロパティ<br/>
        /// </summary>
        public string[] BSProgramGenre1
        {
            // Returns the live BS level-1 array. After initializeGenreCode, slots 12–14 hold ""
            // and slot 15 holds "その他".
            get
            {
                return this.bsProgramGenre1;
            }

            // The array supplied here is the one addProgramGenre1 and getProgramGenre1 use for BS
            // from now on. They index it 0–15, and bsOSDProgramGenre1 is left as it was.
            set
            {
                this.bsProgramGenre1 = value;
            }
        }

        /// <summary>
        /// CS用ContentNibble.contentNibbleLevel1の大分類のプロパティ<br/>
        /// </summary>
        public string[] CSProgramGenre1
        {
            // This one array serves both TUNER_SOURCE.CS1 and TUNER_SOURCE.CS2, so reading it
            // shows names written for either source.
            get
            {
                return this.csProgramGenre1;
            }

            // Replacing this array changes the level-1 lookups for both CS1 and CS2 at once.
            // Callers must supply at least 16 elements for the 0–15 indexing used by the add and
            // get methods.
            set
            {
                this.csProgramGenre1 = value;
            }
        }

        /// <summary>
        /// 地上波用ContentNibble.contentNibbleLevel2の中分類のプロパティ<br/>
        /// </summary>
        public string[,] GroundProgramGenre2
        {
            // Returns the live [level1, level2] array. For example, after initializeGenreCode,
            // element [1, 2] holds "サッカー".
            get
            {
                return this.groundProgramGenre2;
            }

            // The supplied array must be at least 16×16, because addProgramGenre2 and
            // getProgramGenre2 index both dimensions with 0–15. groundOSDProgramGenre2 is not
            // rebuilt to match it.
            set
            {
                this.groundProgramGenre2 = value;
            }
        }

        /// <summary>
        /// BS用ContentNibble.contentNibbleLevel2の中分類のプロパティ<br/>
        /// </summary>
        public string[,] BSProgramGenre2
        {
            // Returns the BS level-2 array itself. After initializeGenreCode, rows 12–14 are all
            // "" and row 15 has only "その他" in column 15.
            get
            {
                return this.bsProgramGenre2;
            }

            // Swaps the BS level-2 array reference as given, with no size or content check. The
            // OSD counterpart is unchanged.
            set
            {
                this.bsProgramGenre2 = value;
            }
        }

        /// <summary>
        /// CS用ContentNibble.contentNibbleLevel2の中分類のプロパティ<br/>
        /// </summary>
        public string[,] CSProgramGenre2
        {
            // Shared by CS1 and CS2. A name stored with addProgramGenre2(CS2, …) is what
            // getProgramGenre2(CS1, …) returns for the same indices.
            get
            {
                return this.csProgramGenre2;
            }

            // Replacing this array affects level-2 lookups for both CS sources. It needs at least
            // 16×16 elements for the 0–15 indices used elsewhere in this class.
            set
            {
                this.csProgramGenre2 = value;
            }
        }


        /// <summary>
        /// 地上波用ContentNibble.contentNibbleLevel1の大分類のOSD表示用のプロパティ<br/>
        /// 引用元 : ライブラリ詳細 LibraryCommon:IF仕様
        /// </summary>
        public string[] GroundOSDProgramGenre1
		{
			// Returns the live array of short level-1 labels. After initializeGenreCode these are
			// the hand-written forms, e.g. index 7 is "ア･･特･･" while the full name is "アニメ／特撮".
			get
			{
				return this.groundOSDProgramGenre1;
			}

			// Sets the OSD level-1 array without touching groundProgramGenre1. addProgramGenre1
			// still writes into whichever array is set here, at indices 0–15.
			set
			{
				this.groundOSDProgramGenre1 = value;
			}
		}

        /// <summary>
        /// BS用ContentNibble.contentNibbleLevel1の大分類のOSD表示用のプロパティ<br/>
        /// 引用元 : ライブラリ詳細 LibraryCommon:IF仕様
        /// </summary>
        public string[] BSOSDProgramGenre1
		{
			// Returns the short BS level-1 labels by reference. Index 0 is "N/報道" after
			// initializeGenreCode, for the full name "ニュース／報道".
			get
			{
                return this.bsOSDProgramGenre1;
			}

			// Stores the caller's array as the BS OSD level-1 table. getOSDProgramGenre1(BS, …)
			// reads it with indices 0–15.
			set
			{
                this.bsOSDProgramGenre1 = value;
			}
		}

        /// <summary>
        /// CS用ContentNibble.contentNibbleLevel1の大分類のOSD表示用のプロパティ<br/>
        /// 引用元 : ライブラリ詳細 LibraryCommon:IF仕様
        /// </summary>
        public string[] CSOSDProgramGenre1
		{
			// Shared by CS1 and CS2, like the full-name CS tables.
			get
			{
                return this.csOSDProgramGenre1;
			}

			// Replaces the short level-1 labels for both CS sources at once. The full-name CS
			// array is not affected.
			set
			{
                this.csOSDProgramGenre1 = value;
			}
		}

        /// <summary>
        /// 地上波用ContentNibble.contentNibbleLevel2の中分類のOSD表示用のプロパティ<br/>
        /// </summary>
        public string[,] GroundOSDProgramGenre2
		{
			// Returns the live short level-2 labels for ground. For example, [10, 6] is "コンテレ"
			// after initializeGenreCode, for the full name "コンピュータ・ＴＶゲーム".
			get
			{
                return this.groundOSDProgramGenre2;
			}

			// The new array must cover indices [0–15, 0–15] for addProgramGenre2 and
			// getOSDProgramGenre2. groundProgramGenre2 is not changed.
			set
			{
                this.groundOSDProgramGenre2 = value;
			}
		}

        /// <summary>
        /// BS用ContentNibble.contentNibbleLevel2の中分類のOSD表示用のプロパティ<br/>
        /// </summary>
        public string[,] BSOSDProgramGenre2
		{
			// Returns the BS short level-2 labels by reference, so element writes through it skip
			// the derivation done in addProgramGenre2.
			get
			{
                return this.bsOSDProgramGenre2;
			}

			// Replaces only the BS OSD level-2 table. It needs at least 16×16 elements.
			set
			{
                this.bsOSDProgramGenre2 = value;
			}
		}

        /// <summary>
        /// CS用ContentNibble.contentNibbleLevel2の中分類のOSD表示用のプロパティ<br/>
        /// </summary>
        public string[,] CSOSDProgramGenre2
		{
			// Read by getOSDProgramGenre2 for both CS1 and CS2.
			get
			{
                return this.csOSDProgramGenre2;
			}

			// Sets the short level-2 labels used by both CS sources. A later initializeGenreCode
			// call discards this array and installs a fresh copy of the built-in labels.
			set
			{
                this.csOSDProgramGenre2 = value;
			}
		}
        #region メソッド

        #region 地上波、BS、CSで引数が違う
        /// <summary>
        /// ContentNibbleコンテンツ情報の初期化を行う
        /// </summary>
        /// <returns>処理結果</returns>
        public int initializeGenreCode()
        {
            // EITのContentNibble情報 大分類用の文字列
            string[] cnStrL1 = {
                                   "ニュース／報道",
                                   "スポーツ",
                                   "情報／ワイドショー",
                                   "ドラマ",
                                   "音楽",
                                   "バラエティ",
                                   "映画",
                                   "アニメ／特撮",
                                   "ドキュメンタリー／教養",
                                   "劇場／公演",
                                   "趣味／教育",
                                   "福祉",
                                   "",
                                   "",
                                   "",
                                   "その他"
                               };

            // EITのContentNibble情報　中分類用の文字列
            string[,] cnStrL2 = {
                                    #region L1=0
                                    {
                                        "定時・総合",
                                        "天気",
                                        "特集・ドキュメント",
                                        "政治・国会",
                                        "経済・市況",
                                        "海外・国際",
                                        "解説",
                                        "討論・会談",
                                        "報道特番",
                                        "ローカル・地域",
                                        "交通",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=1
                                    {
                                        "スポーツニュース",
                                        "野球",
                                        "サッカー",
                                        "ゴルフ",
                                        "その他の球技",
                                        "相撲・格闘技",
                                        "オリンピック・国際大会",
                                        "マラソン・陸上・水泳",
                                        "モータースポーツ",
                                        "マリン・ウィンタースポーツ",
                                        "競馬・公営競技",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=2
                                    {
                                        "芸能・ワイドショー",
                                        "ファッション",
                                        "暮らし・住まい",
                                        "健康・医療",
                                        "ショッピング・通販",
                                        "グルメ・料理",
                                        "イベント",
                                        "番組紹介・お知らせ",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=3
                                    {
                                        "国内ドラマ",
                                        "海外ドラマ",
                                        "時代劇",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=4
                                    {
                                        "国内ロック・ポップス",
                                        "海外ロック・ポップス",
                                        "クラッシック・オペラ",
                                        "ジャズ・フュージョン",
                                        "歌謡曲・演歌",
                                        "ライブ・コンサート",
                                        "ランキング・リクエスト",
                                        "カラオケ・のど自慢",
                                        "民謡・邦楽",
                                        "童謡・キッズ",
                                        "民族音楽・ワールドミュージック",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=5
                                    {
                                        "クイズ",
                                        "ゲーム",
                                        "トークバラエティ",
                                        "お笑い・コメディ",
                                        "音楽バラエティ",
                                        "旅バラエティ",
                                        "料理バラエティ",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=6
                                    {
                                        "洋画",
                                        "邦画",
                                        "アニメ",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=7
                                    {
                                        "国内アニメ",
                                        "海外アニメ",
                                        "特撮",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=8
                                    {
                                        "社会・時事",
                                        "歴史・紀行",
                                        "自然・動物・環境",
                                        "宇宙・科学・医学",
                                        "カルチャー・伝統文化",
                                        "文学・文芸",
                                        "スポーツ",
                                        "ドキュメンタリー全般",
                                        "インタビュー・討論",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=9
                                    {
                                        "現代劇・新劇",
                                        "ミュージカル",
                                        "ダンス・バレエ",
                                        "落語・演芸",
                                        "歌舞伎・古典",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=10
                                    {
                                        "旅・釣り・アウトドア",
                                        "園芸・ペット・手芸",
                                        "音楽・美術・工芸",
                                        "囲碁・将棋",
                                        "麻雀・パチンコ",
                                        "車・オートバイ",
                                        "コンピュータ・ＴＶゲーム",
                                        "会話・語学",
                                        "幼児・小学生",
                                        "中学生・高校生",
                                        "大学生・受験",
                                        "生涯教育・資格",
                                        "教育問題",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=11
                                    {
                                        "高齢者",
                                        "障害者",
                                        "社会福祉",
                                        "ボランティア",
                                        "手話",
                                        "文字（字幕）",
                                        "音声解説",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=12
                                    {
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        ""
                                    },
                                    #endregion
                                    #region L1=13
                                    {
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        ""
                                    },
                                    #endregion
                                    #region L1=14
                                    {
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        ""
                                    },
                                    #endregion
                                    #region L1=15
                                    {
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    }
                                    #endregion
                                };

            // EITのContentNibble情報 大分類用の文字列
            string[] cnOSDStrL1 = {
                                      "N/報道",
                                      "スポーツ",
                                      "情報ワ･･",
                                      "ドラマ",
                                      "音楽",
                                      "バラエ･･",
                                      "映画",
                                      "ア･･特･･",
                                      "ド･･教･･",
                                      "劇･･公･･",
                                      "趣･･教･･",
                                      "福祉",
                                      "",
                                      "",
                                      "",
                                      "その他"
                                  };

            // EITのContentNibble情報　中分類用の文字列
            string[,] cnOSDStrL2 = {
                                       #region L1=0
                                       {
                                           "定･･総･･",
                                           "天気",
                                           "特･･ド･･",
                                           "政･･国･･",
                                           "経･･市･･",
                                           "海･･国･･",
                                           "解説",
                                           "討･･会･･",
                                           "報道特番",
                                           "ロ･･地･･",
                                           "交通",
                                           "",
                                           "",
                                           "",
                                           "",
                                           "その他"
                                       },
                                       #endregion
                                       #region L1=1
                                    {
                                        "ス･･Ｎ",
                                        "野球",
                                        "サッカー",
                                        "ゴルフ",
                                        "そ･･球技",
                                        "相撲格闘",
                                        "国際大会",
                                        "マ陸水･･",
                                        "モータＳ",
                                        "マ･･ウＳ",
                                        "競馬公営",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                        #endregion
                                        #region L1=2
                                    {
                                        "芸･･ワ･･",
                                        "ファッ･･",
                                        "暮･･住･･",
                                        "健･･医･･",
                                        "シ･･通販",
                                        "グ･･料理",
                                        "イベント",
                                        "番･･知･･",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=3
                                    {
                                        "国内ドラ",
                                        "海外ドラ",
                                        "時代劇",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=4
                                    {
                                        "国内ロポ",
                                        "海外ロポ",
                                        "ク･･オ･･",
                                        "ジ･･フ･･",
                                        "歌･･演･･",
                                        "ラ･･コ･･",
                                        "ラ･･リ･･",
                                        "カラオケ",
                                        "民謡邦楽",
                                        "童謡キ･･",
                                        "民･･ＷＭ",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=5
                                    {
                                        "クイズ",
                                        "ゲーム",
                                        "ト･･バ･･",
                                        "笑･･コ",
                                        "音楽バラ",
                                        "旅バラ",
                                        "料理バラ",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=6
                                    {
                                        "洋画",
                                        "邦画",
                                        "アニメ",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=7
                                    {
                                        "国内アニ",
                                        "海外アニ",
                                        "特撮",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=8
                                    {
                                        "社会時事",
                                        "歴史紀行",
                                        "自･･動環",
                                        "宇･･科医",
                                        "伝統文化",
                                        "文学文芸",
                                        "スポーツ",
                                        "ド･･全般",
                                        "イ･･討論",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=9
                                    {
                                        "現代新劇",
                                        "ミ･･カル",
                                        "ダ･･バレ",
                                        "落語演芸",
                                        "歌･･古典",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=10
                                    {
                                        "旅釣ア･･",
                                        "園ペ手芸",
                                        "音美工芸",
                                        "囲碁将棋",
                                        "麻雀パ･･",
                                        "車オー･･",
                                        "コンテレ",
                                        "会話語学",
                                        "幼児小学",
                                        "中学高校",
                                        "大学受験",
                                        "教育資格",
                                        "教育問題",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=11
                                    {
                                        "高齢者",
                                        "障害者",
                                        "社会福祉",
                                        "ボラン･･",
                                        "手話",
                                        "文字字幕",
                                        "音声解説",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    },
                                    #endregion
                                    #region L1=12
                                    {
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        ""
                                    },
                                    #endregion
                                    #region L1=13
                                    {
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        ""
                                    },
                                    #endregion
                                    #region L1=14
                                    {
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        ""
                                    },
                                    #endregion
                                    #region L1=15
                                    {
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "その他"
                                    }
                                    #endregion
                                };


            // Each source gets its own Clone of the local tables. Without the copies, all three
            // sources would hold the same array, and addProgramGenre1(GROUND, …) would also change
            // what BS and CS return. Clone copies only the string references, which is enough
            // because strings cannot be modified in place.
            groundProgramGenre1 = (string[])cnStrL1.Clone();
            // Clone of a rectangular array keeps its 16×16 shape, so [level1, level2] indexing
            // works on the copy exactly as on cnStrL2.
            groundProgramGenre2 = (string[,])cnStrL2.Clone();
            // The OSD tables are the hand-written short forms, not derived with the
            // three-characters-plus-"･･" rule used by the add methods. So "スポーツ" stays "スポーツ"
            // here, while adding "スポーツ" later would store "スポー･･".
            groundOSDProgramGenre1 = (string[])cnOSDStrL1.Clone();
            groundOSDProgramGenre2 = (string[,])cnOSDStrL2.Clone();
            // BS starts from the same names as ground but in separate arrays. Edits to one source
            // after this point do not reach the other.
            bsProgramGenre1 = (string[])cnStrL1.Clone();
            bsProgramGenre2 = (string[,])cnStrL2.Clone();
            bsOSDProgramGenre1 = (string[])cnOSDStrL1.Clone();
            bsOSDProgramGenre2 = (string[,])cnOSDStrL2.Clone();
            // Only one set of CS arrays is filled, and both TUNER_SOURCE.CS1 and CS2 read from it.
            csProgramGenre1 = (string[])cnStrL1.Clone();
            csProgramGenre2 = (string[,])cnStrL2.Clone();
            csOSDProgramGenre1 = (string[])cnOSDStrL1.Clone();
            csOSDProgramGenre2 = (string[,])cnOSDStrL2.Clone();
            // All three version numbers go back to 0 on every call, so any version set earlier is
            // lost when the tables are reset.
            groundGenreVersion = 0;
            bsGenreVersion = 0;
            csGenreVersion = 0;

            // Every path ends here, so this method always reports success. Calling it again simply
            // rebuilds all tables and discards earlier additions.
            return S_OK;
        }
        #endregion

        #region 引数数が異なる
        /// <summary>
        /// 各種ジャンル名称を追加する<br/>
        /// </summary>
        /// <param name="source">入力元</param>
        /// <param name="contentsLevel1">番組ジャンル大分類の配列番号(0～15)</param>
        /// <param name="genre">ジャンル名称</param>
        /// <remarks>OSD表示用名称は、4文字以上の場合は先頭3文字に･･を付加する。</remarks>
        /// <returns>テーブルの追加に成功したかどうか</returns>
        public int addProgramGenre1(TUNER_SOURCE source, byte contentsLevel1, String genre)
        {
            // The length is counted in UTF-16 chars, so a 21-character name is rejected and a
            // 20-character one is kept. A null genre throws NullReferenceException here, before
            // anything is stored. An empty string passes and is stored as is.
            if (genre.Length > 20)
            {
                return S_FALSE;
            }
            // contentsLevel1 is a byte, so only the upper bound needs checking. Values 16–255
            // return S_FALSE, and both checks run before any table is written, so a rejected call
            // changes nothing.
            if (contentsLevel1 > 15)
                return S_FALSE;

            string osdStr;
            // Names of 0–3 chars are shown unshortened on the OSD. For example, "映画" (2 chars) is
            // stored unchanged in both tables.
            if (genre.Length < 4)
                osdStr = genre;         //４文字未満の場合はそのままcopy
            else
            {
                // genre.Length is at least 4 here, so copying the first three chars stays within
                // the string.
                char[] cstr = new char[3];
                genre.CopyTo(0, cstr, 0, 3);
                // For example, "ドキュメンタリー" (8 chars) gives "ドキュ･･", and "ニュース" (exactly 4 chars)
                // gives "ニュー･･". Every shortened label has three chars plus the two "･" marks, 5
                // chars in all.
                osdStr = cstr[0].ToString() + cstr[1].ToString() + cstr[2].ToString() + "･･";
            }

            // 番組ジャンル大分類を設定する
            switch (source)
            {
                // The full name and its OSD form are written to the same index, so the two ground
                // tables stay aligned for this slot.
                case TUNER_SOURCE.GROUND:
                    groundProgramGenre1[contentsLevel1] = genre;
                    groundOSDProgramGenre1[contentsLevel1] = osdStr;
                    break;

                // Writes only the BS tables. The ground and CS entries for the same index keep
                // their old text.
                case TUNER_SOURCE.BS:
                    bsProgramGenre1[contentsLevel1] = genre;
                    bsOSDProgramGenre1[contentsLevel1] = osdStr;
                    break;

                // CS1 and CS2 write the same CS arrays, so the last call for either source decides
                // the name both sources read.
                case TUNER_SOURCE.CS1:
                    csProgramGenre1[contentsLevel1] = genre;
                    csOSDProgramGenre1[contentsLevel1] = osdStr;
                    break;

                // Identical to the CS1 case. There is no separate CS2 table.
                case TUNER_SOURCE.CS2:
                    csProgramGenre1[contentsLevel1] = genre;
                    csOSDProgramGenre1[contentsLevel1] = osdStr;
                    break;

                // TUNER_SOURCE.NONE, or any other value cast to the enum, stores nothing but still
                // falls through to S_OK. A caller cannot tell from the result that no table
                // changed.
                default:
                    // なにもしない
                    break;
            }
            // Success is reported whenever the length and index checks passed, whichever source
            // was given.
            return S_OK;
        }


        /// <summary>
        /// 各種ジャンル名称を追加する<br/>
        /// </summary>
        /// <param name="source">入力元</param>
        /// <param name="contentsLevel1">番組ジャンル大分類の配列番号(0～15)</param>
        /// <param name="contentsLevel2">番組ジャンル中分類の配列番号(0～15)</param>
        /// <param name="genre">ジャンル名称</param>
        /// <remarks>OSD表示用名称は、4文字以上の場合は先頭3文字に･･を付加する。</remarks>
        /// <returns>テーブルの追加に成功したかどうか</returns>
        public int addProgramGenre2(TUNER_SOURCE source, byte contentsLevel1, byte contentsLevel2, String genre)
        {
            // Same 20-char limit as addProgramGenre1. A null genre throws NullReferenceException
            // at this point, and nothing has been written yet.
            if (genre.Length > 20)
            {
                return S_FALSE;
            }
            // Both indices must be 0–15. If either is out of range, the call returns S_FALSE with
            // no partial write, e.g. (3, 16) is rejected even though 3 is valid.
            if (contentsLevel1 > 15 || contentsLevel2 > 15)
                return S_FALSE;

            string osdStr;
            // A 3-char name such as "時代劇" becomes its own OSD label.
            if (genre.Length < 4)
                osdStr = genre;         //４文字未満の場合はそのままcopy可能
            else
            {
                // Length is 4 or more on this branch, so the three-char copy stays in range.
                char[] cstr = new char[3];
                genre.CopyTo(0, cstr, 0, 3);
                // For example, addProgramGenre2(GROUND, 1, 2, "サッカー") stores "サッカー" in
                // groundProgramGenre2[1, 2] and "サッ･･" in groundOSDProgramGenre2[1, 2]. The
                // built-in OSD label for that slot was "サッカー".
                osdStr = cstr[0].ToString() + cstr[1].ToString() + cstr[2].ToString() + "･･";
            }

            // 番組ジャンル中分類を設定する
            switch (source)
            {
                // The same [level1, level2] slot is updated in both ground tables, keeping the
                // full and short names paired.
                case TUNER_SOURCE.GROUND:
                    groundProgramGenre2[contentsLevel1, contentsLevel2] = genre;
                    groundOSDProgramGenre2[contentsLevel1, contentsLevel2] = osdStr;
                    break;

                // Only the BS level-2 tables change. Ground and CS keep their own text for the
                // same codes.
                case TUNER_SOURCE.BS:
                    bsProgramGenre2[contentsLevel1, contentsLevel2] = genre;
                    bsOSDProgramGenre2[contentsLevel1, contentsLevel2] = osdStr;
                    break;

                // Writes the CS tables that CS2 also reads.
                case TUNER_SOURCE.CS1:
                    csProgramGenre2[contentsLevel1, contentsLevel2] = genre;
                    csOSDProgramGenre2[contentsLevel1, contentsLevel2] = osdStr;
                    break;

                // The same arrays as CS1, so a CS2 addition replaces any CS1 name in this slot and
                // vice versa.
                case TUNER_SOURCE.CS2:
                    csProgramGenre2[contentsLevel1, contentsLevel2] = genre;
                    csOSDProgramGenre2[contentsLevel1, contentsLevel2] = osdStr;
                    break;

                // For NONE or unlisted values the tables are left alone, yet the method still
                // returns S_OK.
                default:
                    // なにもしない
                    break;
            }
            // S_OK means the inputs passed validation, not that a table was necessarily written.
            return S_OK;
        }
        #endregion

        #region 引数が同じ
        /// <summary>
        /// 指定入力の番組ジャンル大分類からジャンル名称を取得する
        /// </summary>
        /// <param name="source">入力元</param>
        /// <param name="contentsLevel1">番組ジャンル大分類の配列番号(0～15)</param>
        /// <returns>指定入力の番組ジャンル名称。未定義ならnullを返す。</returns>
        public String getProgramGenre1(TUNER_SOURCE source, byte contentsLevel1)
        {
            // An index of 16–255 gives null, the same result as an undefined source, so null alone
            // does not show which case occurred.
            if (contentsLevel1 > 15)
                return null;

            // Starts as null so that NONE and unlisted sources return null.
            String genre = null;
            switch (source)
            {
                case TUNER_SOURCE.GROUND:
                    // Before initializeGenreCode, slots are null. Afterwards, unused codes (12–14)
                    // return "" rather than null, so callers should check for both.
                    genre = groundProgramGenre1[contentsLevel1];
                    break;

                case TUNER_SOURCE.BS:
                    // For example, after initializeGenreCode, getProgramGenre1(BS, 7) returns
                    // "アニメ／特撮", unless addProgramGenre1 has replaced it for BS.
                    genre = bsProgramGenre1[contentsLevel1];
                    break;

                case TUNER_SOURCE.CS1:
                    // CS1 and CS2 both read csProgramGenre1, so they always return the same name
                    // for a given index.
                    genre = csProgramGenre1[contentsLevel1];
                    break;

                case TUNER_SOURCE.CS2:
                    // Same array as the CS1 case.
                    genre = csProgramGenre1[contentsLevel1];
                    break;

                default:
                    // なにもしない
                    break;
            }
            // Returns the stored reference unchanged. No trimming or fallback to another source's
            // table is done.
            return genre;
        }


        /// <summary>
        /// 指定入力の番組ジャンル中分類からジャンル名称を取得する
        /// </summary>
        /// <param name="source">入力元</param>
        /// <param name="contentsLevel1">番組ジャンル大分類の配列番号(0～15)</param>
        /// <param name="contentsLevel2">番組ジャンル中分類の配列番号(0～15)</param>
        /// <returns>指定入力の番組ジャンル名称。未定義ならnullを返す。</returns>
        public String getProgramGenre2(TUNER_SOURCE source, byte contentsLevel1, byte contentsLevel2)
        {
            // Either index above 15 returns null before any array access.
            if (contentsLevel1 > 15 || contentsLevel2 > 15)
                return null;

            // Stays null for NONE or any source not listed.
            String genre = null;
            switch (source)
            {
                case TUNER_SOURCE.GROUND:
                    // After initializeGenreCode, (0, 11) returns "" (an unused code), while (0,
                    // 15) returns "その他". Row 12 returns "" for all 16 columns.
                    genre = groundProgramGenre2[contentsLevel1, contentsLevel2];
                    break;

                case TUNER_SOURCE.BS:
                    // Reads the BS table, which may differ from ground after addProgramGenre2
                    // calls.
                    genre = bsProgramGenre2[contentsLevel1, contentsLevel2];
                    break;

                case TUNER_SOURCE.CS1:
                    // CS1 and CS2 resolve to the same table.
                    genre = csProgramGenre2[contentsLevel1, contentsLevel2];
                    break;

                case TUNER_SOURCE.CS2:
                    // Identical lookup to CS1.
                    genre = csProgramGenre2[contentsLevel1, contentsLevel2];
                    break;

                default:
                    // なにもしない
                    break;
            }
            // The level-2 name is returned on its own. A caller that wants both levels calls
            // getProgramGenre1 separately.
            return genre;
        }


        /// <summary>
        /// 番組ジャンル大分類OSD表示用名称を取得する
        /// </summary>
        /// <param name="source">入力元</param>
        /// <param name="contentsLevel1">番組ジャンル大分類の配列番号(0～15)</param>
        /// <returns>指定入力の番組ジャンル大分類OSD表示用名称名称。未定義ならnullを返す。</returns>
        public String getOSDProgramGenre1(TUNER_SOURCE source, byte contentsLevel1)
        {
            // Same bounds rule as the full-name getters: 16–255 return null.
            if (contentsLevel1 > 15)
                return null;

            // Null is returned for NONE or unknown sources.
            String genre = null;
            switch (source)
            {
                case TUNER_SOURCE.GROUND:
                    // For example, after initializeGenreCode, index 2 gives "情報ワ･･". After
                    // addProgramGenre1(GROUND, 2, …) with 4 or more chars, it gives that name's
                    // first three chars plus "･･".
                    genre = groundOSDProgramGenre1[contentsLevel1];
                    break;

                case TUNER_SOURCE.BS:
                    // Reads the BS short labels, which follow the BS additions only.
                    genre = bsOSDProgramGenre1[contentsLevel1];
                    break;

                case TUNER_SOURCE.CS1:
                    // Shared with CS2.
                    genre = csOSDProgramGenre1[contentsLevel1];
                    break;

                case TUNER_SOURCE.CS2:
                    // Same CS OSD array as CS1.
                    genre = csOSDProgramGenre1[contentsLevel1];
                    break;

                default:
                    // なにもしない
                    break;
            }
            // Returns whatever the OSD table holds. An empty slot gives "", not the full name.
            return genre;
        }

        /// <summary>
        /// 番組ジャンル中分類OSD表示用名称を取得する
        /// </summary>
        /// <param name="source">入力元</param>
        /// <param name="contentsLevel1">番組ジャンル大分類の配列番号(0～15)</param>
        /// <param name="contentsLevel2">番組ジャンル中分類の配列番号(0～15)</param>
        /// <returns>指定入力の番組ジャンル中分類OSD表示用名称名称。未定義ならnullを返す。</returns>
        public String getOSDProgramGenre2(TUNER_SOURCE source, byte contentsLevel1, byte contentsLevel2)
        {
            // Both indices are checked before lookup. Out-of-range values give null.
            if (contentsLevel1 > 15 || contentsLevel2 > 15)
                return null;

            // Null for any source without a case below.
            String genre = null;
            switch (source)
            {
                case TUNER_SOURCE.GROUND:
                    // For example, (8, 2) gives "自･･動環" after initializeGenreCode, for the full
                    // name "自然・動物・環境".
                    genre = groundOSDProgramGenre2[contentsLevel1, contentsLevel2];
                    break;

                case TUNER_SOURCE.BS:
                    // Reads only the BS short labels.
                    genre = bsOSDProgramGenre2[contentsLevel1, contentsLevel2];
                    break;

                case TUNER_SOURCE.CS1:
                    // CS1 and CS2 return identical labels for the same indices.
                    genre = csOSDProgramGenre2[contentsLevel1, contentsLevel2];
                    break;

                case TUNER_SOURCE.CS2:
                    // Same table as the CS1 case.
                    genre = csOSDProgramGenre2[contentsLevel1, contentsLevel2];
                    break;

                default:
                    // なにもしない
                    break;
            }
            // The label is returned as stored. Its length is not checked here, so labels set
            // through the properties can be any length.
            return genre;
        }
        #endregion
		#endregion
	}

    /// <summary>
    /// 入力元種別の列挙<br/>
    /// 地上波、BSデジタル、CSデジタルの定義。<br/>
    /// </summary>
    public enum TUNER_SOURCE : uint
    {
        /// <summary>
        /// 地上波
        /// </summary>
        GROUND = 0,

        /// <summary>
        /// BSデジタル
        /// </summary>
        BS = 1,

        /// <summary>
        /// CSデジタル１
        /// </summary>
        CS1 = 2,

        /// <summary>
        /// CSデジタル２
        /// </summary>
        CS2 = 3,

        /// <summary>
        /// 入力元指定なし
        /// </summary>
        NONE = 4,
    }
}
