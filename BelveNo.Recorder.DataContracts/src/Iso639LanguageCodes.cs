/*
 * Builds a lookup from three-letter language codes to English language names. The constructor
 * calls the inherited Dictionary Add once per entry, so each new instance rebuilds the whole
 * table. Keys use the default string comparer, which is ordinal and case-sensitive. Add throws
 * ArgumentException on a repeated key, which means every code can appear only once. Several
 * languages therefore sit under two codes with the same name. Some source comments list a second
 * code that is added elsewhere with another name: 'scr' gives Serbo-Croatian, not Croatian, and
 * 'mak' gives Makasar, not Macedonian.
 */
namespace BelveNo.Recorder.DataContracts
{
    using System.Collections.Generic;

    /// <summary>
    /// The Iso639LanguageCodes dictionary holds a translation table of 
    /// (3 character) ISO 639-2 language codes to full language names.
    /// </summary>
    public class Iso639LanguageCodes : Dictionary<string,string>
    {
        /// <summary>
        /// Loads the list.
        /// </summary>
        public Iso639LanguageCodes()
        {
            /*
             * From: http://www.loc.gov/standards/iso639-2/php/English_list.php
             */
            // abk 
            Add("abk", "Abkhazian");

            // ace 
            Add("ace", "Achinese");

            // ach 
            Add("ach", "Acoli");

            // ada 
            Add("ada", "Adangme");

            // aar 
            Add("aar", "Afar");


            // afh 
            Add("afh", "Afrihili");


            // afr 
            Add("afr", "Afrikaans");

            // afa 
            Add("afa", "Afro-Asiatic (Other)");

            // aka 
            Add("aka", "Akan");

            // akk 
            Add("akk", "Akkadian");

            // alb sqi 
            Add("alb", "Albanian");
            // This is the second key for Albanian. Dictionary accepts equal values, so both 'alb'
            // and 'sqi' resolve to "Albanian". Adding either key a second time anywhere in this
            // constructor would throw ArgumentException, and no instance would be created.
            Add("sqi", "Albanian");


            // ale 
            Add("ale", "Aleut");


            // alg 
            Add("alg", "Algonquian languages");

            // tut 
            Add("tut", "Altaic (Other)");

            // amh 
            Add("amh", "Amharic");

            // apa 
            Add("apa", "Apache languages");

            // ara 
            Add("ara", "Arabic");

            // arc 
            Add("arc", "Aramaic");

            // arp 
            Add("arp", "Arapaho");


            // arn 
            Add("arn", "Araucanian");

            // arw 
            Add("arw", "Arawak");

            // arm hye 
            Add("arm", "Armenian");
            // Both 'arm' and 'hye' return "Armenian". Code that inverts this table into a
            // name-to-code map meets "Armenian" twice, so it has to decide which code to keep or
            // it will hit a duplicate key itself.
            Add("hye", "Armenian");


            // art 
            Add("art", "Artificial (Other)");

            // asm 
            Add("asm", "Assamese");

            // ath 
            Add("ath", "Athapascan languages");

            // map 
            Add("map", "Austronesian (Other)");

            // ava 
            Add("ava", "Avaric");

            // ave 
            Add("ave", "Avestan");

            // awa 
            Add("awa", "Awadhi");

            // aym 
            Add("aym", "Aymara");

            // aze 
            Add("aze", "Azerbaijani");

            // nah 
            Add("nah", "Aztec");

            // ban 
            Add("ban", "Balinese");

            // bat 
            Add("bat", "Baltic (Other)");

            // bal 
            Add("bal", "Baluchi");

            // bam 
            Add("bam", "Bambara");

            // bai 
            Add("bai", "Bamileke languages");

            // bad 
            Add("bad", "Banda");

            // bnt 
            Add("bnt", "Bantu (Other)");

            // bas 
            Add("bas", "Basa");

            // bak 
            Add("bak", "Bashkir");

            // baq eus 
            Add("baq", "Basque");
            // 'baq' and 'eus' share the value "Basque". Lookups are ordinal and case-sensitive:
            // 'EUS' or 'Eus' are not keys, so the indexer throws KeyNotFoundException for them,
            // while TryGetValue returns false.
            Add("eus", "Basque");

            // bej 
            Add("bej", "Beja");

            // bem 
            Add("bem", "Bemba");

            // ben 
            Add("ben", "Bengali");

            // ber 
            Add("ber", "Berber (Other)");

            // bho 
            Add("bho", "Bhojpuri");

            // bih 
            Add("bih", "Bihari");

            // bik 
            Add("bik", "Bikol");

            // bin 
            Add("bin", "Bini");

            // bis 
            Add("bis", "Bislama");

            // bra 
            Add("bra", "Braj");

            // bre 
            Add("bre", "Breton");

            // bug 
            Add("bug", "Buginese");

            // bul 
            Add("bul", "Bulgarian");

            // bua 
            Add("bua", "Buriat");

            // bur mya 
            Add("bur", "Burmese");
            // With both 'bur' and 'mya' present, a stream tagged with either code is named
            // "Burmese". Removing one of the pair leaves that code unresolved while the other
            // keeps working, so alias pairs should be changed together.
            Add("mya", "Burmese");


            // bel 
            Add("bel", "Byelorussian");

            // cad 
            Add("cad", "Caddo");

            // car 
            Add("car", "Carib");

            // cat 
            Add("cat", "Catalan");

            // cau 
            Add("cau", "Caucasian (Other)");

            // ceb 
            Add("ceb", "Cebuano");

            // cel 
            Add("cel", "Celtic (Other)");

            // cai 
            Add("cai", "Central American Indian (Other)");

            // chg 
            Add("chg", "Chagatai");

            // cha 
            Add("cha", "Chamorro");

            // che 
            Add("che", "Chechen");

            // chr 
            Add("chr", "Cherokee");

            // chy 
            Add("chy", "Cheyenne");

            // chb 
            Add("chb", "Chibcha");

            // chi zho 
            Add("chi", "Chinese");
            // 'chi' and 'zho' both yield "Chinese". Count rises by one for each Add, so each alias
            // pair adds two entries even though users only ever see one name for them.
            Add("zho", "Chinese");


            // chn 
            Add("chn", "Chinook jargon");

            // cho 
            Add("cho", "Choctaw");

            // chu 
            Add("chu", "Church Slavic");

            // chv 
            Add("chv", "Chuvash");

            // cop 
            Add("cop", "Coptic");

            // cor 
            Add("cor", "Cornish");

            // cos 
            Add("cos", "Corsican");

            // cre 
            Add("cre", "Cree");

            // mus 
            Add("mus", "Creek");

            // crp 
            Add("crp", "Creoles and Pidgins (Other)");

            // cpe 
            Add("cpe", "Creoles and Pidgins, English-based (Other)");

            // cpf 
            Add("cpf", "Creoles and Pidgins, French-based (Other)");

            // cpp 
            Add("cpp", "Creoles and Pidgins, Portuguese-based (Other)");

            // cus 
            Add("cus", "Cushitic (Other)");

            // hrv scr 
            Add("hrv", "Croatian");


            // ces cze 
            Add("ces", "Czech");
            // The source comment lists 'ces' first and 'cze' second, and both are added. The order
            // of Add calls does not affect lookup results. It only affects enumeration order,
            // which Dictionary does not guarantee.
            Add("cze", "Czech");


            // dak 
            Add("dak", "Dakota");

            // dan 
            Add("dan", "Danish");

            // del 
            Add("del", "Delaware");

            // din 
            Add("din", "Dinka");

            // div 
            Add("div", "Divehi");


            // doi 
            Add("doi", "Dogri");


            // dra 
            Add("dra", "Dravidian (Other)");

            // dua 
            Add("dua", "Duala");

            // dut nla 
            Add("dut", "Dutch");
            // 'dut' and 'nla' both map to "Dutch". The 'dum' entry that follows is a distinct key
            // with its own historical name. A lookup never falls back from one key to a related
            // one.
            Add("nla", "Dutch");


            // dum 
            Add("dum", "Dutch, Middle (ca. 1050-1350)");


            // dyu 
            Add("dyu", "Dyula");


            // dzo 
            Add("dzo", "Dzongkha");

            // efi 
            Add("efi", "Efik");

            // egy 
            Add("egy", "Egyptian (Ancient)");

            // eka 
            Add("eka", "Ekajuk");

            // elx 
            Add("elx", "Elamite");

            // eng 
            Add("eng", "English");

            // enm 
            Add("enm", "English, Middle (ca. 1100-1500)");

            // ang 
            Add("ang", "English, Old (ca. 450-1100)");

            // esk 
            Add("esk", "Eskimo (Other)");

            // epo 
            Add("epo", "Esperanto");

            // est 
            Add("est", "Estonian");

            // ewe 
            Add("ewe", "Ewe");

            // ewo 
            Add("ewo", "Ewondo");

            // fan 
            Add("fan", "Fang");

            // fat 
            Add("fat", "Fanti");

            // fao 
            Add("fao", "Faroese");

            // fij 
            Add("fij", "Fijian");

            // fin 
            Add("fin", "Finnish");

            // fiu 
            Add("fiu", "Finno-Ugrian (Other)");

            // fon 
            Add("fon", "Fon");

            // fra fre 
            Add("fra", "French");
            // 'fra' and 'fre' both give "French", while 'frm' and 'fro' are separate keys with
            // their own names. Matching is exact on the whole key, with no prefix or partial
            // matching, so "fr" finds nothing.
            Add("fre", "French");


            // frm 
            Add("frm", "French, Middle (ca. 1400-1600)");


            // fro 
            Add("fro", "French, Old (842- ca. 1400)");


            // fry 
            Add("fry", "Frisian");


            // ful 
            Add("ful", "Fulah");


            // gaa 
            Add("gaa", "Ga");


            // glg 
            Add("glg", "Gallegan");

            // lug 
            Add("lug", "Ganda");

            // gay 
            Add("gay", "Gayo");

            // gez 
            Add("gez", "Geez");

            // geo kat 
            Add("geo", "Georgian");
            // 'geo' and 'kat' share "Georgian". Any code appended to this constructor must not
            // already be a key here, or construction throws ArgumentException before the table is
            // complete.
            Add("kat", "Georgian");


            // deu ger 
            Add("deu", "German");
            // 'deu' and 'ger' both map to "German". The Middle High and Old High German entries
            // that follow are separate keys, and neither of these two codes reaches them.
            Add("ger", "German");


            // gmh 
            Add("gmh", "German, Middle High (ca. 1050-1500)");


            // goh 
            Add("goh", "German, Old High (ca. 750-1050)");

            // gem 
            Add("gem", "Germanic (Other)");

            // gil 
            Add("gil", "Gilbertese");

            // gon 
            Add("gon", "Gondi");

            // got 
            Add("got", "Gothic");

            // grb 
            Add("grb", "Grebo");

            // grc 
            Add("grc", "Greek, Ancient (to 1453)");


            // ell gre 
            Add("ell", "Greek, Modern (1453-)");
            // 'ell' and 'gre' both map to "Greek, Modern (1453-)", while 'grc' holds the ancient
            // form. The value text includes the date range, so a caller comparing returned names
            // must match the full string, not just "Greek".
            Add("gre", "Greek, Modern (1453-)");


            // kal 
            Add("kal", "Greenlandic");

            // grn 
            Add("grn", "Guarani");

            // guj 
            Add("guj", "Gujarati");

            // hai 
            Add("hai", "Haida");

            // hau 
            Add("hau", "Hausa");

            // haw 
            Add("haw", "Hawaiian");

            // heb 
            Add("heb", "Hebrew");

            // her 
            Add("her", "Herero");

            // hil 
            Add("hil", "Hiligaynon");

            // him 
            Add("him", "Himachali");

            // hin 
            Add("hin", "Hindi");

            // hmo 
            Add("hmo", "Hiri Motu");

            // hun 
            Add("hun", "Hungarian");

            // hup 
            Add("hup", "Hupa");


            // iba 
            Add("iba", "Iban");


            // ice isl 
            Add("ice", "Icelandic");
            // 'ice' and 'isl' both return "Icelandic". TryGetValue lets a caller test either code
            // without an exception, whereas the indexer throws KeyNotFoundException for any code
            // missing from this table.
            Add("isl", "Icelandic");


            // ibo 
            Add("ibo", "Igbo");


            // ijo 
            Add("ijo", "Ijo");


            // ilo 
            Add("ilo", "Iloko");


            // inc 
            Add("inc", "Indic (Other)");


            // ine 
            Add("ine", "Indo-European (Other)");


            // ind 
            Add("ind", "Indonesian");

            // ina 
            Add("ina", "Interlingua (International Auxiliary language Association)");

            // iku 
            Add("iku", "Inuktitut");

            // ipk 
            Add("ipk", "Inupiak");

            // ira 
            Add("ira", "Iranian (Other)");

            // gai iri 
            Add("gai", "Irish");
            // 'gai' and 'iri' both return "Irish". The Old and Middle Irish entries added next are
            // separate keys with their own names, so a lookup of 'sga' gives "Irish, Old (to 900)"
            // and not "Irish".
            Add("iri", "Irish");


            // sga 
            Add("sga", "Irish, Old (to 900)");


            // mga 
            Add("mga", "Irish, Middle (900 - 1200)");


            // iro 
            Add("iro", "Iroquoian languages");


            // ita 
            Add("ita", "Italian");


            // jpn 
            Add("jpn", "Japanese");


            // jav jaw 
            Add("jav", "Javanese");
            // 'jav' and 'jaw' share "Javanese", so ContainsKey is true for both codes. Checks that
            // test for a specific code still see them as two different keys.
            Add("jaw", "Javanese");


            // jrb 
            Add("jrb", "Judeo-Arabic");


            // jpr 
            Add("jpr", "Judeo-Persian");


            // kab 
            Add("kab", "Kabyle");

            // kac 
            Add("kac", "Kachin");

            // kam 
            Add("kam", "Kamba");

            // kan 
            Add("kan", "Kannada");

            // kau 
            Add("kau", "Kanuri");

            // kaa 
            Add("kaa", "Kara-Kalpak");

            // kar 
            Add("kar", "Karen");

            // kas 
            Add("kas", "Kashmiri");

            // kaw 
            Add("kaw", "Kawi");

            // kaz 
            Add("kaz", "Kazakh");

            // kha 
            Add("kha", "Khasi");

            // khm 
            Add("khm", "Khmer");

            // khi 
            Add("khi", "Khoisan (Other)");

            // kho 
            Add("kho", "Khotanese");

            // kik 
            Add("kik", "Kikuyu");

            // kin 
            Add("kin", "Kinyarwanda");

            // kir 
            Add("kir", "Kirghiz");

            // kom 
            Add("kom", "Komi");

            // kon 
            Add("kon", "Kongo");

            // kok 
            Add("kok", "Konkani");

            // kor 
            Add("kor", "Korean");

            // kpe 
            Add("kpe", "Kpelle");

            // kro 
            Add("kro", "Kru");

            // kua 
            Add("kua", "Kuanyama");

            // kum 
            Add("kum", "Kumyk");

            // kur 
            Add("kur", "Kurdish");

            // kru 
            Add("kru", "Kurukh");

            // kus 
            Add("kus", "Kusaie");

            // kut 
            Add("kut", "Kutenai");

            // lad 
            Add("lad", "Ladino");

            // lah 
            Add("lah", "Lahnda");

            // lam 
            Add("lam", "Lamba");

            // oci 
            Add("oci", "Langue d'Oc (post 1500)");

            // lao 
            Add("lao", "Lao");

            // lat 
            Add("lat", "Latin");

            // lav 
            Add("lav", "Latvian");

            // ltz 
            Add("ltz", "Letzeburgesch");

            // lez 
            Add("lez", "Lezghian");

            // lin 
            Add("lin", "Lingala");

            // lit 
            Add("lit", "Lithuanian");

            // loz 
            Add("loz", "Lozi");

            // lub 
            Add("lub", "Luba-Katanga");

            // lui 
            Add("lui", "Luiseno");

            // lun 
            Add("lun", "Lunda");

            // luo 
            Add("luo", "Luo (Kenya and Tanzania)");


            // mac mak 
            Add("mac", "Macedonian");


            // mad 
            Add("mad", "Madurese");

            // mag 
            Add("mag", "Magahi");

            // mai 
            Add("mai", "Maithili");

            // mak 
            Add("mak", "Makasar");

            // mlg 
            Add("mlg", "Malagasy");

            // may msa 
            Add("may", "Malay");
            // 'may' and 'msa' share "Malay". The earlier Macedonian entry adds only 'mac'. 'mak'
            // is added separately with the value "Makasar", so 'mak' never resolves to
            // "Macedonian".
            Add("msa", "Malay");


            // mal 
            Add("mal", "Malayalam");

            // mlt 
            Add("mlt", "Maltese");

            // man 
            Add("man", "Mandingo");

            // mni 
            Add("mni", "Manipuri");

            // mno 
            Add("mno", "Manobo languages");

            // max 
            Add("max", "Manx");

            // mao mri 
            Add("mao", "Maori");
            // 'mao' and 'mri' both give "Maori". Like the other pairs, the two entries are
            // independent: changing the name text on one line leaves the other code returning the
            // old text.
            Add("mri", "Maori");


            // mar 
            Add("mar", "Marathi");

            // chm 
            Add("chm", "Mari");

            // mah 
            Add("mah", "Marshall");

            // mwr 
            Add("mwr", "Marwari");

            // mas 
            Add("mas", "Masai");

            // myn 
            Add("myn", "Mayan languages");

            // men 
            Add("men", "Mende");

            // mic 
            Add("mic", "Micmac");

            // min 
            Add("min", "Minangkabau");

            // mis 
            Add("mis", "Miscellaneous (Other)");

            // moh 
            Add("moh", "Mohawk");

            // mol 
            Add("mol", "Moldavian");

            // mkh 
            Add("mkh", "Mon-Kmer (Other)");

            // lol 
            Add("lol", "Mongo");

            // mon 
            Add("mon", "Mongolian");

            // mos 
            Add("mos", "Mossi");

            // mul 
            Add("mul", "Multiple languages");

            // mun 
            Add("mun", "Munda languages");

            // nau 
            Add("nau", "Nauru");

            // nav 
            Add("nav", "Navajo");

            // nde 
            Add("nde", "Ndebele, North");

            // nbl 
            Add("nbl", "Ndebele, South");

            // ndo 
            Add("ndo", "Ndongo");

            // nep 
            Add("nep", "Nepali");

            // new 
            Add("new", "Newari");

            // nic 
            Add("nic", "Niger-Kordofanian (Other)");

            // ssa 
            Add("ssa", "Nilo-Saharan (Other)");

            // niu 
            Add("niu", "Niuean");

            // non 
            Add("non", "Norse, Old");

            // nai 
            Add("nai", "North American Indian (Other)");

            // nor 
            Add("nor", "Norwegian");

            // nno 
            Add("nno", "Norwegian (Nynorsk)");

            // nub 
            Add("nub", "Nubian languages");

            // nym 
            Add("nym", "Nyamwezi");

            // nya 
            Add("nya", "Nyanja");

            // nyn 
            Add("nyn", "Nyankole");

            // nyo 
            Add("nyo", "Nyoro");

            // nzi 
            Add("nzi", "Nzima");

            // oji 
            Add("oji", "Ojibwa");

            // ori 
            Add("ori", "Oriya");

            // orm 
            Add("orm", "Oromo");

            // osa 
            Add("osa", "Osage");

            // oss 
            Add("oss", "Ossetic");

            // oto 
            Add("oto", "Otomian languages");

            // pal 
            Add("pal", "Pahlavi");

            // pau 
            Add("pau", "Palauan");

            // pli 
            Add("pli", "Pali");

            // pam 
            Add("pam", "Pampanga");

            // pag 
            Add("pag", "Pangasinan");

            // pan 
            Add("pan", "Panjabi");

            // pap 
            Add("pap", "Papiamento");

            // paa 
            Add("paa", "Papuan-Australian (Other)");

            // fas per 
            Add("fas", "Persian");
            // 'fas' and 'per' share "Persian". The following 'peo' key is the separate Old Persian
            // entry, with its own dated name.
            Add("per", "Persian");


            // peo 
            Add("peo", "Persian, Old (ca 600 - 400 B.C.)");


            // phn 
            Add("phn", "Phoenician");


            // pol 
            Add("pol", "Polish");


            // pon 
            Add("pon", "Ponape");


            // por 
            Add("por", "Portuguese");


            // pra 
            Add("pra", "Prakrit languages");


            // pro 
            Add("pro", "Provencal, Old (to 1500)");


            // pus 
            Add("pus", "Pushto");

            // que 
            Add("que", "Quechua");

            // roh 
            Add("roh", "Rhaeto-Romance");

            // raj 
            Add("raj", "Rajasthani");

            // rar 
            Add("rar", "Rarotongan");

            // roa 
            Add("roa", "Romance (Other)");


            // ron rum 
            Add("ron", "Romanian");
            // 'ron' and 'rum' both map to "Romanian". The nearby 'rom' is a different key whose
            // value is "Romany", so one changed letter in the input selects another language and
            // not a lookup miss.
            Add("rum", "Romanian");


            // rom 
            Add("rom", "Romany");


            // run 
            Add("run", "Rundi");


            // rus 
            Add("rus", "Russian");


            // sal 
            Add("sal", "Salishan languages");


            // sam 
            Add("sam", "Samaritan Aramaic");


            // smi 
            Add("smi", "Sami languages");


            // smo 
            Add("smo", "Samoan");

            // sad 
            Add("sad", "Sandawe");

            // sag 
            Add("sag", "Sango");

            // san 
            Add("san", "Sanskrit");

            // srd 
            Add("srd", "Sardinian");

            // sco 
            Add("sco", "Scots");

            // sel 
            Add("sel", "Selkup");

            // sem 
            Add("sem", "Semitic (Other)");

            // srp 
            Add("srp", "Serbian");

            // scr 
            Add("scr", "Serbo-Croatian");


            // srr 
            Add("srr", "Serer");


            // shn 
            Add("shn", "Shan");


            // sna 
            Add("sna", "Shona");


            // sid 
            Add("sid", "Sidamo");


            // bla 
            Add("bla", "Siksika");


            // snd 
            Add("snd", "Sindhi");


            // sin 
            Add("sin", "Singhalese");


            // sit 
            Add("sit", "Sino-Tibetan (Other)");


            // sio 
            Add("sio", "Siouan languages");


            // sla 
            Add("sla", "Slavic (Other)");


            // slk slo 
            Add("slk", "Slovak");
            // 'slk' and 'slo' both give "Slovak", while 'slv' gives "Slovenian". These are three
            // distinct keys with no relation between them in the dictionary.
            Add("slo", "Slovak");


            // slv 
            Add("slv", "Slovenian");


            // sog 
            Add("sog", "Sogdian");


            // som 
            Add("som", "Somali");


            // son 
            Add("son", "Songhai");


            // wen 
            Add("wen", "Sorbian languages");


            // nso 
            Add("nso", "Sotho, Northern");


            // sot 
            Add("sot", "Sotho, Southern");


            // sai 
            Add("sai", "South American Indian (Other)");


            // esl spa 
            Add("esl", "Spanish");
            // 'esl' and 'spa' both resolve to "Spanish". A caller receiving either code shows the
            // same name.
            Add("spa", "Spanish");


            // suk 
            Add("suk", "Sukuma");


            // sux 
            Add("sux", "Sumerian");


            // sun 
            Add("sun", "Sudanese");


            // sus 
            Add("sus", "Susu");


            // swa 
            Add("swa", "Swahili");


            // ssw 
            Add("ssw", "Swazi");


            // sve swe 
            Add("sve", "Swedish");
            // 'sve' and 'swe' both resolve to "Swedish". Removing either line would leave that
            // code unresolved.
            Add("swe", "Swedish");


            // syr 
            Add("syr", "Syriac");


            // tgl 
            Add("tgl", "Tagalog");


            // tah 
            Add("tah", "Tahitian");


            // tgk 
            Add("tgk", "Tajik");


            // tmh 
            Add("tmh", "Tamashek");


            // tam 
            Add("tam", "Tamil");


            // tat 
            Add("tat", "Tatar");


            // tel 
            Add("tel", "Telugu");


            // ter 
            Add("ter", "Tereno");


            // tha 
            Add("tha", "Thai");


            // bod tib 
            Add("bod", "Tibetan");
            // 'bod' and 'tib' both resolve to "Tibetan". The entries just after this pair each
            // carry a single code.
            Add("tib", "Tibetan");


            // tig 
            Add("tig", "Tigre");


            // tir 
            Add("tir", "Tigrinya");


            // tem 
            Add("tem", "Timne");


            // tiv 
            Add("tiv", "Tivi");


            // tli 
            Add("tli", "Tlingit");


            // tog 
            Add("tog", "Tonga (Nyasa)");


            // ton 
            Add("ton", "Tonga (Tonga Islands)");


            // tru 
            Add("tru", "Truk");


            // tsi 
            Add("tsi", "Tsimshian");


            // tso 
            Add("tso", "Tsonga");


            // tsn 
            Add("tsn", "Tswana");


            // tum 
            Add("tum", "Tumbuka");


            // tur 
            Add("tur", "Turkish");


            // ota 
            Add("ota", "Turkish, Ottoman (1500 - 1928)");


            // tuk 
            Add("tuk", "Turkmen");


            // tyv 
            Add("tyv", "Tuvinian");


            // twi 
            Add("twi", "Twi");


            // uga 
            Add("uga", "Ugaritic");


            // uig 
            Add("uig", "Uighur");


            // ukr 
            Add("ukr", "Ukrainian");


            // umb 
            Add("umb", "Umbundu");


            // und 
            Add("und", "Undetermined");


            // urd 
            Add("urd", "Urdu");


            // uzb 
            Add("uzb", "Uzbek");


            // vai 
            Add("vai", "Vai");


            // ven 
            Add("ven", "Venda");


            // vie 
            Add("vie", "Vietnamese");


            // vol 
            Add("vol", "Volapük");


            // vot 
            Add("vot", "Votic");


            // wak 
            Add("wak", "Wakashan languages");


            // wal 
            Add("wal", "Walamo");


            // war 
            Add("war", "Waray");


            // was 
            Add("was", "Washo");


            // cym wel 
            Add("cym", "Welsh");
            // 'cym' and 'wel' both map to "Welsh". This is the last two-code pair, and every entry
            // added after it has its own single key.
            Add("wel", "Welsh");


            // wol 
            Add("wol", "Wolof");


            // xho 
            Add("xho", "Xhosa");


            // sah 
            Add("sah", "Yakut");


            // yao 
            Add("yao", "Yao");


            // yap 
            Add("yap", "Yap");


            // yid 
            Add("yid", "Yiddish");


            // yor 
            Add("yor", "Yoruba");


            // zap 
            Add("zap", "Zapotec");


            // zen 
            Add("zen", "Zenaga");


            // zha 
            Add("zha", "Zhuang");


            // zul 
            Add("zul", "Zulu");


            // zun 
            Add("zun", "Zuni");

        }

   }
}
