/*
 * Turns space-separated lines from the game server into calls on a ChessGameTCPIPDelegate, and
 * puts a numeric counter in front of outgoing lines. DidReceiveLineToDelegate splits each line on
 * spaces. A leading integer is read as a reconnect count and removed. Lines without one are
 * handled directly if they are nonce, error or alert lines, and all others go to
 * DidReceiveGameData with -1. DidReceiveGameData dispatches on the command token. The user_*
 * commands carry one value per colour, which are URL-unescaped and parsed with the invariant
 * culture. ReconnectID and ConvertRawToSend read and write the same leading counter for the base
 * class.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using VelteVia;

public class ChessGameTCPIP : GameTCPIP {

    /// <summary>
    /// When true, ConvertRawToSend sends each line unchanged, with no leading count.
    /// </summary>
    public bool no_reconnect;

    public ChessGameTCPIP() : base() {}

    /// <summary>
    /// Parses with the current culture, unlike the float variant, and throws FormatException on
    /// non-numeric text.
    /// </summary>
    public static int GetIntFromUserInfo(string[] splits, bool white) {

        return int.Parse(GetStringFromUserInfo(splits, white));
    }

    public static float GetFloatFromUserInfo(string[] splits, bool white) {

        // The invariant culture makes "12.5" parse as 12.5f on any device locale.
        return float.Parse(GetStringFromUserInfo(splits, white), CultureInfo.InvariantCulture);
    }

    public static string GetStringFromUserInfo(string[] splits, bool white) {

        // User-info lines keep the white value at index 2 and the black value at index 4, so
        // ["user_rating", a, "1500", b, "1480"] yields 1500 for white and 1480 for black.
        // Unescaping lets a value containing spaces travel as a single token.
        return WWW.UnEscapeURL(splits[white ? 2 : 4]);
    }

    public static void RecvIntUserData(ChessGameTCPIPDelegate d, string[] splits, int reconnect_count, string cmd) {

        // The command name is passed along so that one delegate overload per value type can tell
        // which field is arriving, with white's value first.
        d.RecvUserData(cmd, GetIntFromUserInfo(splits, true), GetIntFromUserInfo(splits, false));
    }

    public static void RecvFloatUserData(ChessGameTCPIPDelegate d, string[] splits, int reconnect_count, string cmd) {

        d.RecvUserData(cmd, GetFloatFromUserInfo(splits, true), GetFloatFromUserInfo(splits, false));
    }

    public static void RecvStringUserData(ChessGameTCPIPDelegate d, string[] splits, int reconnect_count, string cmd) {

        d.RecvUserData(cmd, GetStringFromUserInfo(splits, true), GetStringFromUserInfo(splits, false));
    }

    public static void DidReceiveGameData(ChessGameTCPIPDelegate d, string[] splits, int reconnect_count) {

        // splits[0] is the command with any reconnect prefix already removed. Unknown commands
        // match no case and are ignored, and a line with too few tokens throws
        // IndexOutOfRangeException.
        switch(splits[0]) {
        case "user_animation":
            RecvStringUserData(d, splits, reconnect_count, splits[0]);
            break;
        case "user_streak":
            RecvIntUserData(d, splits, reconnect_count, splits[0]);
            break;
        case "user_rating":
            RecvFloatUserData(d, splits, reconnect_count, splits[0]);
            break;
        case "user_record_against_opponent":
            RecvFloatUserData(d, splits, reconnect_count, splits[0]);
            break;
        case "user_time":
            RecvFloatUserData(d, splits, reconnect_count, splits[0]);
            break;
        case "user_add_time":
            RecvFloatUserData(d, splits, reconnect_count, splits[0]);
            break;
        case "connection_state":
            RecvStringUserData(d, splits, reconnect_count, splits[0]);
            break;
        case "user_name":
            RecvStringUserData(d, splits, reconnect_count, splits[0]);
            break;
        case "user_type":
            RecvStringUserData(d, splits, reconnect_count, splits[0]);
            break;
        case "user_id":
            RecvStringUserData(d, splits, reconnect_count, splits[0]);
            break;
        case "user_summary":
            RecvStringUserData(d, splits, reconnect_count, splits[0]);
            break;
        case "times":
            // Tokens 1 and 2 become the first two floats, and every later token is parsed into the
            // array. For example, "times 300 295 1.5 2" gives 300, 295 and [1.5, 2].
            d.RecvTimes(float.Parse(splits[1], CultureInfo.InvariantCulture), float.Parse(splits[2], CultureInfo.InvariantCulture), ChessJSONObject.SubArray(splits, 3, splits.Length - 3).Select((s)=>{
                return float.Parse(s, CultureInfo.InvariantCulture);
            }).ToArray());
            break;
        case "move":
            float time = -1f;
            // A time token that does not parse leaves -1 as a "no time" value, but a missing token
            // still throws on splits[2].
            if(!float.TryParse(splits[2], NumberStyles.Float, CultureInfo.InvariantCulture, out time))  time = -1f;
            d.RecvMove(splits[1], time);
            break;
        case "position":
            // Rejoins every token after the command, which restores the spaces that Split removed
            // from the position text.
            d.RecvPosition(string.Join(" ", ChessJSONObject.SubArray(splits, 1, splits.Length - 1)));
            break;
        case "register_cancel_ok":
            d.RecvRegisterCancelOK();
            break;
        case "drawoffer_request":
            d.RecvDrawOfferRequest();
            break;
        case "drawoffer_response":
            // Any text other than exactly "accept" is reported as a declined offer.
            d.RecvDrawOfferResponse(splits[1] == "accept");
            break;
        case "effect":
            // The third argument is optional and becomes empty when the line has fewer than four
            // tokens.
            d.RecvEffect(splits[1], WWW.UnEscapeURL(splits[2]), splits.Length >= 4 ? WWW.UnEscapeURL(splits[3]) : string.Empty);
            break;
        case "game_id":
            d.RecvGameID(splits[1]);
            break;
        case "game_start":
            d.RecvGameStart();
            break;
        case "game_state":
            d.RecvGameState(splits[1]);
            break;
        case "game_start_time":
            d.RecvGameStartTime(WWW.UnEscapeURL(splits[1]));
            break;
        case "game_end":
            d.RecvGameEnd(splits[1], splits[2]);
            break;
        case "caissa":
            d.RecvCaissa(splits[1] == "ok", splits[2]);
            break;
        case "caissa_add_up":
            d.RecvCaissaAddUp(splits[1] == "ok", splits[2]);
            break;
        case "score":
            d.RecvScore(int.Parse(splits[1]), splits[2]);
            break;
        case "caissa_possession":
            d.RecvCaissaPossession(int.Parse(splits[1]));
            break;
        case "caissa_bestmove":
            d.RecvCaissaBestmove(splits[1], int.Parse(splits[2]));
            break;
        case "comment":
            d.RecvComment(WWW.UnEscapeURL(string.Join(" ", ChessJSONObject.SubArray(splits, 1, splits.Length - 1))));
            break;
        case "audience":
            d.RecvAudience(int.Parse(splits[1]));
            break;
        case "alert":
            d.RecvAlert(new JSONObject(WWW.UnEscapeURL(splits[1])));
            break;
        case "error":
            // The payload is URL-escaped JSON, and only its "reason" string reaches the delegate.
            d.RecvError(new JSONObject(WWW.UnEscapeURL(splits[1]))["reason"].str);
            break;
        case "chat":
            // Token 1 is the sender, and all remaining tokens are rejoined and unescaped as the
            // message text.
            d.RecvChat(splits[1], WWW.UnEscapeURL(string.Join(" ", ChessJSONObject.SubArray(splits, 2, splits.Length - 2))));
            break;
        }
    }

    public static void DidReceiveLineToDelegate(ChessGameTCPIPDelegate d, string line) {

        var splits = line.Split(' ');

        int reconnect_count = -1;

        // A numeric first token is the counter that ConvertRawToSend adds. For example, "7 move
        // e2e4 12.5" gives count 7 and the game data ["move","e2e4","12.5"].
        if(int.TryParse(splits[0], out reconnect_count)) {
            
            DidReceiveGameData(d, ChessJSONObject.SubArray(splits, 1, splits.Length - 1), reconnect_count);
        } else {

            // Lines without a counter can still carry game commands, and those are forwarded by
            // the default case with count -1.
            switch(splits[0]) {
            case "nonce":
                d.RecvNonce(splits[1]);
                break;
            case "error":
                d.RecvError(new JSONObject(WWW.UnEscapeURL(splits[1]))["reason"].str);
                break;
            case "alert":
                d.RecvAlert(new JSONObject(WWW.UnEscapeURL(splits[1])));
                break;
            default:
                DidReceiveGameData(d, splits, -1);
                break;
            }
        }
    }

    protected override int ReconnectID(string s) {
        
        var split = s.Split(' ');
        int id = -10;
        
        // Returns the line's leading integer, or -1 when the first token is not a number.
        return int.TryParse(split[0], out id) ? id : -1;
    }

    protected override string ConvertRawToSend(string s, int count) {
        
        if(no_reconnect) {
            return s;
        }

        // With count 3, "move e2e4" is sent as "3 move e2e4", which is the same shape that
        // DidReceiveLineToDelegate and ReconnectID parse.
        return string.Format("{0} {1}", count, s);
    }
}
