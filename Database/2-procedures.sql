-- One procedure for each usp* name that the service calls, with one parameter for each @Name that
-- its callers send. Every OpType ends with one SELECT.

DELIMITER //

CREATE OR REPLACE PROCEDURE uspCountry(IN OpType VARCHAR(50))
BEGIN
    SELECT c.CountryId, c.CountryName FROM tblCountry c ORDER BY c.CountryName;
END //

CREATE OR REPLACE PROCEDURE uspState(IN OpType VARCHAR(50), IN CountryId INT)
BEGIN
    SELECT s.StateId, s.CountryId, s.StateName FROM tblState s WHERE s.CountryId = CountryId ORDER BY s.StateName;
END //

CREATE OR REPLACE PROCEDURE uspCity(IN OpType VARCHAR(50), IN StateId INT)
BEGIN
    SELECT c.CityId, c.StateId, c.CityName FROM tblCity c WHERE c.StateId = StateId ORDER BY c.CityName;
END //

CREATE OR REPLACE PROCEDURE uspFAQ(IN OpType VARCHAR(50))
BEGIN
    SELECT f.FAQId, f.Question, f.Answer FROM tblFAQ f ORDER BY f.FAQId;
END //

CREATE OR REPLACE PROCEDURE uspCMS(IN OpType VARCHAR(50), IN CMSId INT)
BEGIN
    SELECT c.CMSId, c.CMSContent FROM tblCMS c WHERE c.CMSId = CMSId;
END //

CREATE OR REPLACE PROCEDURE uspContactUs(IN OpType VARCHAR(50), IN ContactUsId INT, IN Name VARCHAR(200),
    IN EmailId VARCHAR(200), IN Subject VARCHAR(500), IN ContactNo VARCHAR(50), IN IsCurrentUser INT, IN Message TEXT)
BEGIN
    INSERT INTO tblContactUs (Name, EmailId, ContactNo, Subject, Message, IsCurrentUser)
    VALUES (Name, EmailId, ContactNo, Subject, Message, IFNULL(IsCurrentUser, 0));
    SELECT c.ContactUsId, c.Name, c.EmailId, c.ContactNo, c.Subject, c.Message, c.IsCurrentUser, c.CreatedOn, c.EndDate
    FROM tblContactUs c WHERE c.ContactUsId = LAST_INSERT_ID();
END //

CREATE OR REPLACE PROCEDURE uspUser(IN OpType VARCHAR(50), IN UserId BIGINT, IN RegisteredBy INT, IN UserName VARCHAR(200),
    IN EmailId VARCHAR(200), IN Password VARCHAR(500), IN AcTokenId VARCHAR(500), IN BirthDate VARCHAR(50), IN Gender INT,
    IN UserType INT, IN ReferralCode VARCHAR(100), IN SocialMediaId VARCHAR(200), IN ProfilePic VARCHAR(500))
BEGIN
    IF OpType = 'IsExists' THEN
        SELECT IF(EXISTS (SELECT 1 FROM tblUser u WHERE u.EmailId = EmailId), 1, 0) AS IsExists;
    ELSEIF OpType = 'I' THEN
        INSERT INTO tblUser (UserName, EmailId, Password, AcTokenId, BirthDate, Gender, UserType, RegisteredBy,
            ReferralCode, SocialMediaId, ProfilePic)
        VALUES (UserName, EmailId, Password, AcTokenId, BirthDate, IFNULL(Gender, 0), IFNULL(UserType, 0),
            IFNULL(RegisteredBy, 0), ReferralCode, SocialMediaId, ProfilePic);
        SELECT v.* FROM vwUser v WHERE v.UserId = LAST_INSERT_ID();
    ELSE
        SELECT v.* FROM vwUser v WHERE v.UserId = UserId;
    END IF;
END //

CREATE OR REPLACE PROCEDURE uspGetUser(IN OpType VARCHAR(50), IN EmailId VARCHAR(200), IN Password VARCHAR(500),
    IN EncryPassword VARCHAR(500), IN MobileNo VARCHAR(50), IN OTPVerify VARCHAR(10), IN SignUpUserId BIGINT,
    IN MusicSettings INT, IN MicrophoneSettings INT, IN OnlineStatus INT, IN FriendRights INT, IN PairRights INT,
    IN StatsticsRights INT, IN UserFriendId BIGINT)
BEGIN
    DECLARE Viewed BIGINT;
    IF OpType = 'GetUser' THEN
        SELECT v.* FROM vwUser v WHERE v.EmailId = EmailId AND v.Password = EncryPassword;
    ELSEIF OpType = 'OTP' THEN
        UPDATE tblUser u SET u.MobileNo = MobileNo, u.OTP = CAST(FLOOR(100000 + RAND() * 900000) AS CHAR), u.IsOTPVerified = 0
        WHERE u.UserId = SignUpUserId;
        SELECT v.* FROM vwUser v WHERE v.UserId = SignUpUserId;
    ELSEIF OpType = 'VerifyOTP' THEN
        UPDATE tblUser u SET u.IsOTPVerified = 1 WHERE u.UserId = SignUpUserId AND u.OTP = OTPVerify;
        SELECT v.* FROM vwUser v WHERE v.UserId = SignUpUserId AND v.OTP = OTPVerify;
    ELSEIF OpType = 'Settings' THEN
        UPDATE tblUser u SET u.MusicSettings = MusicSettings, u.MicrophoneSettings = MicrophoneSettings
        WHERE u.UserId = SignUpUserId;
        SELECT v.* FROM vwUser v WHERE v.UserId = SignUpUserId;
    ELSEIF OpType = 'ChangeProfileSettings' THEN
        UPDATE tblUser u SET u.FriendsRights = FriendRights, u.PairsRights = PairRights, u.StasticsRights = StatsticsRights
        WHERE u.UserId = SignUpUserId;
        SELECT v.* FROM vwUser v WHERE v.UserId = SignUpUserId;
    ELSEIF OpType = 'UpdateOnlineStatus' THEN
        UPDATE tblUser u SET u.OnlineStatus = OnlineStatus WHERE u.UserId = SignUpUserId;
        SELECT v.* FROM vwUser v WHERE v.UserId = SignUpUserId;
    ELSEIF OpType = 'GetWalletBalance' THEN
        SELECT u.UserId, u.WalletAmount, u.DepositAmount, u.WinningAmount FROM tblUser u WHERE u.UserId = SignUpUserId;
    ELSEIF OpType = 'GetRandomUser' THEN
        SELECT v.* FROM vwUser v WHERE v.UserId <> SignUpUserId AND v.IsActive = 1 ORDER BY RAND() LIMIT 1;
    ELSEIF OpType = 'GetProfile' THEN
        SET Viewed = IF(IFNULL(UserFriendId, 0) <> 0, UserFriendId, SignUpUserId);
        SELECT v.*,
            (SELECT COUNT(*) FROM vwAcceptedFriend a JOIN vwAcceptedFriend b ON b.FriendId = a.FriendId
                WHERE a.UserId = SignUpUserId AND b.UserId = Viewed) AS MutualCount,
            IFNULL((SELECT MAX(f.RequestStatus) FROM tblUserFriend f WHERE (f.UserId = SignUpUserId AND f.UserFriendId = Viewed)
                OR (f.UserId = Viewed AND f.UserFriendId = SignUpUserId)), 0) AS RequestStatus,
            IF(EXISTS (SELECT 1 FROM vwAcceptedFriend a WHERE a.UserId = SignUpUserId AND a.FriendId = Viewed), 1, 0) AS FriendFlag
        FROM vwUser v WHERE v.UserId = Viewed;
    END IF;
END //

CREATE OR REPLACE PROCEDURE uspUserEducation(IN OpType VARCHAR(50), IN UserId BIGINT, IN UserEducationId BIGINT,
    IN CollegeName VARCHAR(300), IN Degree VARCHAR(300), IN StartYear VARCHAR(20), IN EndYear VARCHAR(20))
BEGIN
    IF OpType = 'S' THEN
        SELECT e.UserEducationId AS EducationId, e.CollegeName, e.Degree, e.StartYear, e.EndYear
        FROM tblUserEducation e WHERE e.UserId = UserId ORDER BY e.UserEducationId;
    ELSE
        IF OpType = 'I' THEN
            INSERT INTO tblUserEducation (UserId, CollegeName, Degree, StartYear, EndYear)
            VALUES (UserId, CollegeName, Degree, StartYear, EndYear);
        ELSEIF OpType = 'U' THEN
            UPDATE tblUserEducation e SET e.CollegeName = CollegeName, e.Degree = Degree, e.StartYear = StartYear, e.EndYear = EndYear
            WHERE e.UserEducationId = UserEducationId AND e.UserId = UserId;
        ELSEIF OpType = 'D' THEN
            DELETE e FROM tblUserEducation e WHERE e.UserEducationId = UserEducationId AND e.UserId = UserId;
        END IF;
        SELECT v.* FROM vwUser v WHERE v.UserId = UserId;
    END IF;
END //

CREATE OR REPLACE PROCEDURE uspUserExperience(IN OpType VARCHAR(50), IN UserId BIGINT, IN UserExperienceId BIGINT,
    IN CompanyName VARCHAR(300), IN Location VARCHAR(300), IN Position VARCHAR(300), IN StartYear VARCHAR(20),
    IN EndYear VARCHAR(20), IN IsCurrent INT)
BEGIN
    IF OpType = 'S' THEN
        SELECT x.UserExperienceId AS ExperienceId, x.CompanyName, x.Location, x.Position, x.StartYear, x.EndYear, x.IsCurrent
        FROM tblUserExperience x WHERE x.UserId = UserId ORDER BY x.UserExperienceId;
    ELSE
        IF OpType = 'I' THEN
            INSERT INTO tblUserExperience (UserId, CompanyName, Location, Position, StartYear, EndYear, IsCurrent)
            VALUES (UserId, CompanyName, Location, Position, StartYear, EndYear, IFNULL(IsCurrent, 0));
        ELSEIF OpType = 'U' THEN
            UPDATE tblUserExperience x SET x.CompanyName = CompanyName, x.Location = Location, x.Position = Position,
                x.StartYear = StartYear, x.EndYear = EndYear, x.IsCurrent = IFNULL(IsCurrent, 0)
            WHERE x.UserExperienceId = UserExperienceId AND x.UserId = UserId;
        ELSEIF OpType = 'D' THEN
            DELETE x FROM tblUserExperience x WHERE x.UserExperienceId = UserExperienceId AND x.UserId = UserId;
        END IF;
        SELECT v.* FROM vwUser v WHERE v.UserId = UserId;
    END IF;
END //

CREATE OR REPLACE PROCEDURE uspEmailSchedule(IN OpType VARCHAR(50), IN EmailId VARCHAR(200), IN EmailSubject VARCHAR(500),
    IN EmailMessage TEXT, IN EmailStatus INT)
BEGIN
    INSERT INTO tblEmailSchedule (EmailId, EmailSubject, EmailMessage, EmailStatus, ScheduleDate)
    VALUES (EmailId, EmailSubject, EmailMessage, IFNULL(EmailStatus, 0), NOW());
    SELECT m.EmailScheduleId, m.EmailId, m.EmailMessage, m.EmailStatus, m.EmailSentOn, m.ScheduleDate, m.EmailSubject
    FROM tblEmailSchedule m WHERE m.EmailScheduleId = LAST_INSERT_ID();
END //

CREATE OR REPLACE PROCEDURE uspDeposit(IN OpType VARCHAR(50), IN UserId BIGINT, IN CashAmount DECIMAL(18, 2))
BEGIN
    IF (SELECT u.WalletAmount FROM tblUser u WHERE u.UserId = UserId) < CashAmount THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '50000|1001|Wallet amount is less than the entry fee';
    END IF;
    UPDATE tblUser u SET u.WalletAmount = u.WalletAmount - CashAmount WHERE u.UserId = UserId;
    IF ROW_COUNT() > 0 THEN
        INSERT INTO tblDeposit (UserId, CashAmount) VALUES (UserId, CashAmount);
    END IF;
    SELECT v.* FROM vwUser v WHERE v.UserId = UserId;
END //

CREATE OR REPLACE PROCEDURE uspUserFriend(IN OpType VARCHAR(50), IN UserId BIGINT, IN UserFriendId BIGINT,
    IN RequestStatus INT, IN UserRequestStatus INT)
BEGIN
    IF OpType = 'GetTodayRequest' THEN
        SELECT COUNT(*) AS CountRequest FROM tblUserFriend f WHERE f.UserId = UserId AND f.CreatedOn >= CURDATE();
    ELSEIF OpType = 'IsExists' THEN
        SELECT IF(EXISTS (SELECT 1 FROM tblUserFriend f WHERE (f.UserId = UserId AND f.UserFriendId = UserFriendId)
            OR (f.UserId = UserFriendId AND f.UserFriendId = UserId)), 1, 0) AS IsExists;
    ELSEIF OpType = 'I' THEN
        INSERT INTO tblUserFriend (UserId, UserFriendId, RequestStatus, UserRequestStatus)
        VALUES (UserId, UserFriendId, IFNULL(RequestStatus, 2), IFNULL(UserRequestStatus, 0));
        SELECT v.*, f.RequestStatus FROM tblUserFriend f JOIN vwUser v ON v.UserId = f.UserFriendId
        WHERE f.UserFriendMapId = LAST_INSERT_ID();
    ELSEIF OpType = 'S' THEN
        SELECT v.*, 1 AS RequestStatus FROM vwAcceptedFriend a JOIN vwUser v ON v.UserId = a.FriendId
        WHERE a.UserId = UserId ORDER BY v.UserName;
    ELSEIF OpType = 'GetRequestedUser' THEN
        SELECT v.*, f.RequestStatus FROM tblUserFriend f JOIN vwUser v ON v.UserId = f.UserId
        WHERE f.UserFriendId = UserId AND f.RequestStatus = 2 ORDER BY f.CreatedOn;
    ELSEIF OpType = 'U' THEN
        UPDATE tblUserFriend f SET f.RequestStatus = RequestStatus WHERE f.UserId = UserFriendId AND f.UserFriendId = UserId;
        SELECT v.*, f.RequestStatus FROM tblUserFriend f JOIN vwUser v ON v.UserId = f.UserFriendId
        WHERE f.UserId = UserFriendId AND f.UserFriendId = UserId;
    ELSEIF OpType = 'D' THEN
        DROP TEMPORARY TABLE IF EXISTS tmpUserFriend;
        CREATE TEMPORARY TABLE tmpUserFriend AS
            SELECT v.*, v.UserId AS UserFriendId, f.RequestStatus FROM tblUserFriend f JOIN vwUser v ON v.UserId = UserFriendId
            WHERE (f.UserId = UserId AND f.UserFriendId = UserFriendId) OR (f.UserId = UserFriendId AND f.UserFriendId = UserId)
            LIMIT 1;
        UPDATE tmpUserFriend t SET t.UserId = UserId;
        DELETE f FROM tblUserFriend f WHERE (f.UserId = UserId AND f.UserFriendId = UserFriendId)
            OR (f.UserId = UserFriendId AND f.UserFriendId = UserId);
        SELECT t.* FROM tmpUserFriend t;
    END IF;
END //

CREATE OR REPLACE PROCEDURE uspUserFriendSearch(IN OpType VARCHAR(50), IN UserId BIGINT, IN SearchBy TEXT)
BEGIN
    SET @FriendSearchSql = CONCAT('SELECT PM.*, PM.UserId AS UserFriendId, IFNULL((SELECT MAX(f.RequestStatus) FROM tblUserFriend f',
        ' WHERE (f.UserId = ? AND f.UserFriendId = PM.UserId) OR (f.UserId = PM.UserId AND f.UserFriendId = ?)), 0) AS RequestStatus',
        ' FROM vwUser PM WHERE ', SearchBy, ' ORDER BY PM.UserName');
    PREPARE FriendSearch FROM @FriendSearchSql;
    EXECUTE FriendSearch USING UserId, UserId;
    DEALLOCATE PREPARE FriendSearch;
END //

CREATE OR REPLACE PROCEDURE uspUserPair(IN OpType VARCHAR(50), IN UserId1 BIGINT, IN UserId2 BIGINT,
    IN PairName VARCHAR(200), IN UserPairId BIGINT)
BEGIN
    DECLARE NewPairId INT;
    IF OpType = 'IsExists' THEN
        SELECT 1 AS IsExists FROM tblUserPair p
        WHERE EXISTS (SELECT 1 FROM tblUser_Pair_User a WHERE a.UserPairId = p.UserPairId AND a.UserId = UserId1)
          AND EXISTS (SELECT 1 FROM tblUser_Pair_User b WHERE b.UserPairId = p.UserPairId AND b.UserId = UserId2);
    ELSEIF OpType = 'I' THEN
        INSERT INTO tblUserPair (PairName, RequestStatus, CreatedBy) VALUES (PairName, 2, UserId1);
        SET NewPairId = LAST_INSERT_ID();
        INSERT INTO tblUser_Pair_User (UserPairId, UserId) VALUES (NewPairId, UserId1), (NewPairId, UserId2);
        SELECT p.UserPairId, p.PairName, p.RequestStatus, p.CreatedBy FROM tblUserPair p WHERE p.UserPairId = NewPairId;
    ELSEIF OpType = 'U' THEN
        UPDATE tblUserPair p SET p.RequestStatus = 1 WHERE p.UserPairId = UserPairId;
        SELECT p.UserPairId, p.PairName, p.RequestStatus, p.CreatedBy FROM tblUserPair p WHERE p.UserPairId = UserPairId;
    ELSEIF OpType = 'S' THEN
        SELECT p.UserPairId, p.PairName, p.RequestStatus, p.CreatedBy FROM tblUserPair p
        JOIN tblUser_Pair_User m ON m.UserPairId = p.UserPairId
        WHERE m.UserId = UserId1 AND p.RequestStatus = 1 ORDER BY p.UserPairId;
    ELSEIF OpType = 'GetRequestedUser' THEN
        SELECT p.UserPairId, p.PairName, p.RequestStatus, p.CreatedBy FROM tblUserPair p
        JOIN tblUser_Pair_User m ON m.UserPairId = p.UserPairId
        WHERE m.UserId = UserId1 AND p.CreatedBy <> UserId1 AND p.RequestStatus = 2 ORDER BY p.UserPairId;
    END IF;
END //

CREATE OR REPLACE PROCEDURE uspUserPairSearch(IN OpType VARCHAR(50), IN SearchBy TEXT)
BEGIN
    SET @PairSearchSql = CONCAT('SELECT p.UserPairId, p.PairName, p.RequestStatus, p.CreatedBy FROM tblUserPair p WHERE ',
        SearchBy, ' ORDER BY p.UserPairId');
    PREPARE PairSearch FROM @PairSearchSql;
    EXECUTE PairSearch;
    DEALLOCATE PREPARE PairSearch;
END //

CREATE OR REPLACE PROCEDURE uspUserProof(IN OpType VARCHAR(50), IN UserId BIGINT, IN ProofId INT,
    IN FrontImage VARCHAR(500), IN BackImage VARCHAR(500))
BEGIN
    IF OpType = 'I' THEN
        INSERT INTO tblUserProof (UserId, ProofId, FrontImage, BackImage) VALUES (UserId, ProofId, FrontImage, BackImage)
        ON DUPLICATE KEY UPDATE FrontImage = VALUES(FrontImage), BackImage = VALUES(BackImage);
    END IF;
    SELECT p.UserProofId, p.UserId, p.ProofId, p.FrontImage, p.BackImage, p.Status
    FROM tblUserProof p WHERE p.UserId = UserId ORDER BY p.ProofId;
END //

CREATE OR REPLACE PROCEDURE uspQuizType(IN OpType VARCHAR(50), IN Category INT)
BEGIN
    SELECT q.QuizTypeId, q.QuizTypeName, q.QuizPrice, q.QuizWinningPrice, q.IntervalSecond
    FROM tblQuizType q WHERE q.Category = Category ORDER BY q.QuizTypeId;
END //

CREATE OR REPLACE PROCEDURE uspPackage(IN OpType VARCHAR(50))
BEGIN
    SELECT p.PackageId, p.PackageName, p.Price FROM tblPackage p ORDER BY p.PackageId;
END //

CREATE OR REPLACE PROCEDURE uspMegaQuizSearch(IN SearchBy TEXT)
BEGIN
    SET @MegaQuizSql = CONCAT('SELECT MegaQuizId, MegaQuizName, StartDate, StartTime, Rules, QuizType, WinningAmount,',
        ' TotalWinner, EntryFee, IsActive FROM tblMegaQuiz WHERE ', SearchBy, ' ORDER BY StartDate, MegaQuizId');
    PREPARE MegaQuizSearch FROM @MegaQuizSql;
    EXECUTE MegaQuizSearch;
    DEALLOCATE PREPARE MegaQuizSearch;
END //

CREATE OR REPLACE PROCEDURE uspMegaQuizWinnerSearch(IN SearchBy TEXT)
BEGIN
    SET @WinnerSql = CONCAT('SELECT MegaQuizWinnerId, WinnerPriceId, WinnerPrice FROM tblMegaQuizWinner WHERE ',
        SearchBy, ' ORDER BY WinnerPriceId');
    PREPARE WinnerSearch FROM @WinnerSql;
    EXECUTE WinnerSearch;
    DEALLOCATE PREPARE WinnerSearch;
END //

DELIMITER ;
