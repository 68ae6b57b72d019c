using System.Text;
namespace RemoteViewer.Mobile;
/// <summary>
/// 한글 자모 단위 조합/분해. iOS 키보드 특성상 batch 입력을 정상 처리하기
/// 어려워 자모만 보내고 호스트가 누적·조합하는데, 조합 우선순위 때문에
/// "유리" 같은 단어에서 곧바로 이전 음절이 commit되는 문제가 있어 자체 처리.
/// 예) ㅇ→ㅠ→ㄹ: 이전 "유"가 받침 가능하므로 ㄹ을 종성으로 두고 다음 받침을
/// 기다린다(이어질 수 있음). 다음 자모(ㅣ)가 오면 ㄹ을 다음 음절 초성으로
/// 옮겨 "유" + "리"로 재조합.</summary>
internal static class Hangul
{
    /// <summary>
    /// Lead, Vowel and Tail follow the Unicode jamo order, so a character's index in each string is
    /// the number used in the syllable formula; Tail starts with a '\0' slot so that index 0 means
    /// no final.
    /// </summary>
    const string Lead  = "ㄱㄲㄴㄷㄸㄹㅁㅂㅃㅅㅆㅇㅈㅉㅊㅋㅌㅍㅎ";
    const string Vowel = "ㅏㅐㅑㅒㅓㅔㅕㅖㅗㅘㅙㅚㅛㅜㅝㅞㅟㅠㅡㅢㅣ";
    const string Tail  = "\0ㄱㄲㄳㄴㄵㄶㄷㄹㄺㄻㄼㄽㄾㄿㅀㅁㅂㅄㅅㅆㅇㅈㅊㅋㅌㅍㅎ";
    public static string Compose(string raw)
    {
        var sb = new StringBuilder(raw.Length);
        // The pending syllable: lead, vowel and tail are filled in that order and are '\0' when
        // absent.
        char lead = '\0', vowel = '\0', tail = '\0';
        // Commit writes out the pending syllable and clears it; a full syllable becomes one code
        // point, and a lone lead or lone vowel is written as the bare jamo.
        void Commit()
        {
            if (lead != '\0' && vowel != '\0')
            {
                int li = Lead.IndexOf(lead), vi = Vowel.IndexOf(vowel);
                int ti = tail == '\0' ? 0 : Tail.IndexOf(tail);
                // Example: ㅎ(18), ㅏ(0) and ㄴ(4) give 0xAC00 + (18*21+0)*28+4 = 0xD55C, which is 한.
                if (li >= 0 && vi >= 0 && ti >= 0)
                    sb.Append((char)(0xAC00 + ((li * 21 + vi) * 28 + ti)));
                else { sb.Append(lead); sb.Append(vowel); if (tail != '\0') sb.Append(tail); }
            }
            else if (lead != '\0') sb.Append(lead);
            else if (vowel != '\0') sb.Append(vowel);
            lead = vowel = tail = '\0';
        }
        foreach (char c in raw)
        {
            if (Vowel.IndexOf(c) >= 0)
            {
                if (lead != '\0' && vowel == '\0') vowel = c;
                else if (tail != '\0')
                {
                    // A tail before a vowel moves to the next syllable: a compound tail keeps its
                    // first part, and a simple tail moves whole. So ㅇㅠㄹㅣ commits 유 and starts 리,
                    // and ㄷㅏㄹㄱㅣ commits 달 and starts 기.
                    var (keep, sp) = SplitTail(tail);
                    tail = keep;
                    Commit();
                    lead = sp;
                    vowel = c;
                }
                else if (lead != '\0' && vowel != '\0')
                {
                    // ㅗ then ㅏ merges into ㅘ; a pair with no compound commits the syllable and
                    // leaves the new vowel standing alone.
                    char rv = CombineVowel(vowel, c);
                    if (rv != '\0') vowel = rv;
                    else { Commit(); vowel = c; }
                }
                else { Commit(); vowel = c; }
            }
            else if (Lead.IndexOf(c) >= 0)
            {
                if (lead == '\0' && vowel == '\0') lead = c;
                // After a lone vowel the consonant starts a new syllable: a final needs an initial.
                else if (vowel == '\0' || lead == '\0') { Commit(); lead = c; }
                else if (tail == '\0')
                {
                    // Requiring an index above 0 skips the '\0' slot; ㄸ, ㅃ and ㅉ are not in Tail,
                    // so they begin a new syllable.
                    if (Tail.IndexOf(c) > 0) tail = c;
                    else { Commit(); lead = c; }
                }
                else
                {
                    // A second tail consonant may merge, e.g. ㄹ then ㄱ gives ㄺ; otherwise it opens
                    // the next syllable.
                    char ct = CombineTail(tail, c);
                    if (ct != '\0') tail = ct;
                    else { Commit(); lead = c; }
                }
            }
            else
            {
                // Any other character first flushes the pending syllable, so the output keeps the
                // input order.
                Commit();
                sb.Append(c);
            }
        }
        // Flushes the last syllable, which no later character is left to commit.
        Commit();
        return sb.ToString();
    }
    /// <summary>조합형 음절을 자모로 분해. 겹모음·겹받침은 두 자모로 나누고
    /// 쌍자음 초성은 그대로 둔다.</summary>
    public static string Decompose(string s)
    {
        var sb = new StringBuilder();
        foreach (char c in s)
        {
            if (c >= 0xAC00 && c <= 0xD7A3)
            {
                int i = c - 0xAC00;
                // 588 is 21 vowels times 28 tails; 한 gives i = 10588, so l = 18, v = 0 and t = 4.
                int l = i / 588, v = (i % 588) / 28, t = i % 28;
                sb.Append(Lead[l]);
                sb.Append(SplitVowel(Vowel[v]));
                // Splitting compound vowels and compound finals gives a keystroke-like jamo
                // sequence that Compose merges back through CombineVowel and CombineTail.
                if (t > 0) sb.Append(SplitFinal(Tail[t]));
            }
            else sb.Append(c);
        }
        return sb.ToString();
    }
    static string SplitVowel(char v) => v switch
    {
        'ㅘ' => "ㅗㅏ", 'ㅙ' => "ㅗㅐ", 'ㅚ' => "ㅗㅣ",
        'ㅝ' => "ㅜㅓ", 'ㅞ' => "ㅜㅔ", 'ㅟ' => "ㅜㅣ",
        'ㅢ' => "ㅡㅣ",
        _ => v.ToString()
    };
    static string SplitFinal(char t) => t switch
    {
        'ㄳ' => "ㄱㅅ", 'ㄵ' => "ㄴㅈ", 'ㄶ' => "ㄴㅎ",
        'ㄺ' => "ㄹㄱ", 'ㄻ' => "ㄹㅁ", 'ㄼ' => "ㄹㅂ", 'ㄽ' => "ㄹㅅ",
        'ㄾ' => "ㄹㅌ", 'ㄿ' => "ㄹㅍ", 'ㅀ' => "ㄹㅎ", 'ㅄ' => "ㅂㅅ",
        _ => t.ToString()
    };
    /// <summary>
    /// Returns '\0' when the two vowels form no compound, which Compose treats as "no merge".
    /// </summary>
    static char CombineVowel(char a, char b) => (a, b) switch
    {
        ('ㅗ', 'ㅏ') => 'ㅘ',
        ('ㅗ', 'ㅐ') => 'ㅙ',
        ('ㅗ', 'ㅣ') => 'ㅚ',
        ('ㅜ', 'ㅓ') => 'ㅝ',
        ('ㅜ', 'ㅔ') => 'ㅞ',
        ('ㅜ', 'ㅣ') => 'ㅟ',
        ('ㅡ', 'ㅣ') => 'ㅢ',
        _ => '\0'
    };
    static char CombineTail(char a, char b) => (a, b) switch
    {
        ('ㄱ', 'ㅅ') => 'ㄳ',
        ('ㄴ', 'ㅈ') => 'ㄵ',
        ('ㄴ', 'ㅎ') => 'ㄶ',
        ('ㄹ', 'ㄱ') => 'ㄺ',
        ('ㄹ', 'ㅁ') => 'ㄻ',
        ('ㄹ', 'ㅂ') => 'ㄼ',
        ('ㄹ', 'ㅅ') => 'ㄽ',
        ('ㄹ', 'ㅌ') => 'ㄾ',
        ('ㄹ', 'ㅍ') => 'ㄿ',
        ('ㄹ', 'ㅎ') => 'ㅀ',
        ('ㅂ', 'ㅅ') => 'ㅄ',
        _ => '\0'
    };
    /// <summary>
    /// For a non-compound tail Keep is '\0', so the whole consonant moves to the next syllable's
    /// lead.
    /// </summary>
    static (char Keep, char Split) SplitTail(char t) => t switch
    {
        'ㄳ' => ('ㄱ', 'ㅅ'),
        'ㄵ' => ('ㄴ', 'ㅈ'),
        'ㄶ' => ('ㄴ', 'ㅎ'),
        'ㄺ' => ('ㄹ', 'ㄱ'),
        'ㄻ' => ('ㄹ', 'ㅁ'),
        'ㄼ' => ('ㄹ', 'ㅂ'),
        'ㄽ' => ('ㄹ', 'ㅅ'),
        'ㄾ' => ('ㄹ', 'ㅌ'),
        'ㄿ' => ('ㄹ', 'ㅍ'),
        'ㅀ' => ('ㄹ', 'ㅎ'),
        'ㅄ' => ('ㅂ', 'ㅅ'),
        _ => ('\0', t)
    };
}
