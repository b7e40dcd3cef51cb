using UnityEngine;
using Game.Data;


namespace Game.Net.HTTP
{
    /// <summary>
    /// Message codes shared with the server; numbers must match on both sides, so changing a value
    /// breaks that message.
    /// </summary>
    public enum HTTP_MSG_ID
    {
        /// <summary>
        /// The only negative code, set apart from the logic messages that start at 10.
        /// </summary>
        MSG_PLATFORM_LOGIN = -1,		// 키 얻어오기
        MSG_LOGIC_NONE = 0,
        MSG_LOGIC_LOGIN = 10,			// 로그인
        MSG_LOGIC_NEWROLE = 11,			// 캐릭터 만들기
        MSG_LOGIC_ENTERSCENE = 12,		// 씬 입장
        MSG_LOGIC_ENDSCENE = 13,		// 씬 종료
        MSG_LOGIC_GETLOOT = 14,			// 전리품 획득
        MSG_LOGIC_LEAVESCENE = 15,		// 씬 탈출

        MSG_LOGIC_STRENGTHEN = 16,      // 강화
        MSG_LOGIC_SYNTHESIS = 17,       // 합성
        MSG_LOGIC_CHANGETEAM = 18,		// 팀 바꾸기
        MSG_LOGIC_EQUIPEQUIPMENT = 19,      // 장비 착용
        MSG_LOGIC_DEALITEM = 20,			// 항목 조작(판매/구매)
        MSG_LOGIC_GETINFO = 21,			// 정보 얻기
        MSG_LOGIC_JOINCHALLENGE = 22,           // 도전 시작

        MSG_LOGIC_ENDCHALLENGE = 23,            // 도전 종료
        MSG_LOGIC_BUYRANDBUFF = 24,				// 랜덤 버프 얻기

        //--------------------- 친구 메시지 ---------------------
        MSG_LOGIC_INVITEFRIEND = 25,
        MSG_LOGIC_AGREEFRIEND = 26,       // 친구승낙
        MSG_LOGIC_DELETEFRIEND = 27,      // 친구삭제
        MSG_LOGIC_REFUSEFRIEND = 28,      // 친구거부
        MSG_LOGIC_COMPLETETASK = 29,
        MSG_LOGIC_RECEIVEMAIL = 30,     // 메일확인
        MSG_LOGIC_INQUIRYPLAYERINFO = 31,
        //-------------------------------------------------------
        MSG_LOGIC_GIVEFRIENDSHIP = 32,  // 우정포인트 주기
        MSG_LOGIC_SETTEAMNAME = 33,
        MSG_LOGIC_SETPLAYTEAM = 34,     // 선택한 팀 변경
        MSG_LOGIC_EXPANDLIMIT = 35,     // 출전가능 수 늘리기
        MSG_LOGIC_GAINRANKPRIZE = 36,
        MSG_LOGIC_GETHEROLIST = 37,     // 타인의 팀 정보 얻기
        MSG_LOGIC_GETEQUIPLIST = 38,     // 장비 목록 얻기
        MSG_LOGIC_BUYGOODS = 39,     // 구매
        MSG_LOGIC_USELEVELCARD = 40,     // 레벨업카드로 레벨업
        MSG_LOGIC_GETNOTIFY = 41,     // 오전의 선물 받기

        MSG_LOGIC_NEWGUID = 42,     // 신규 캐릭터 처리(가이드)
        MSG_LOGIC_SIGNIN = 43,     // 출석체크
        MSG_LOGIC_GETFLREWARD = 44,

        MSG_LOGIC_GETGOLD = 45,     // 골드 추가(광고)
        MSG_LOGIC_GETCCPRIZE = 46,  // 코드카드보상

        MSG_LOGIC_USECDKEY = 47,   // CD키 사용
        MSG_LOGIC_GETTASK = 48,  // 미션 퀘스트 보상

        MSG_LOGIC_GETBLACKMARKETEGOODS = 49, // 일일특별상점 상품 얻어오기

        MSG_LOGIC_LOGIN_KNIFEREWARD = 50,   // 단검 교환 보상 정보 얻기

        MSG_LOGIC_USEITEMPIECE = 51,  // 조각 아이템 사용

        MSG_LOGIC_TEST_GM = 52,  // 테스트용 gm커멘드

        /// <summary>
        /// Sets the top of the range at 65535, which fits in an unsigned 16-bit field.
        /// </summary>
        MSG_LOGIC_MAX = 65535,
    }
}
