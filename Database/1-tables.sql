-- Tables of the service (MariaDB). Created only where missing, so a restart keeps the data.

CREATE TABLE IF NOT EXISTS tblCountry (
    CountryId INT AUTO_INCREMENT PRIMARY KEY,
    CountryName VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS tblState (
    StateId INT AUTO_INCREMENT PRIMARY KEY,
    CountryId INT NOT NULL,
    StateName VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS tblCity (
    CityId INT AUTO_INCREMENT PRIMARY KEY,
    StateId INT NOT NULL,
    CityName VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS tblFAQ (
    FAQId INT AUTO_INCREMENT PRIMARY KEY,
    Question TEXT NOT NULL,
    Answer TEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS tblCMS (
    CMSId INT PRIMARY KEY,
    CMSContent TEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS tblContactUs (
    ContactUsId INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(200),
    EmailId VARCHAR(200),
    ContactNo VARCHAR(50),
    Subject VARCHAR(500),
    Message TEXT,
    IsCurrentUser INT NOT NULL DEFAULT 0,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    EndDate DATETIME NULL
);

CREATE TABLE IF NOT EXISTS tblAppConfiguration (
    AppConfigurationId INT PRIMARY KEY,
    DailyFriendRequest INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS tblEmailTemplate (
    EmailTemplateId INT PRIMARY KEY,
    EmailTemplateType INT NOT NULL,
    EmailTemplate TEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS tblUser (
    UserId INT AUTO_INCREMENT PRIMARY KEY,
    UserName VARCHAR(200),
    EmailId VARCHAR(200),
    Password VARCHAR(500),
    BirthDate VARCHAR(50),
    Gender INT NOT NULL DEFAULT 0,
    UserType INT NOT NULL DEFAULT 0,
    AcTokenId VARCHAR(500),
    RegisteredBy INT NOT NULL DEFAULT 0,
    ReferralCode VARCHAR(100),
    ReferralUserId BIGINT NOT NULL DEFAULT 0,
    SocialMediaId VARCHAR(200),
    IsCredited INT NOT NULL DEFAULT 0,
    WalletAmount DECIMAL(18, 2) NOT NULL DEFAULT 0,
    DepositAmount DECIMAL(18, 2) NOT NULL DEFAULT 0,
    WinningAmount DECIMAL(18, 2) NOT NULL DEFAULT 0,
    CreditAmount DECIMAL(18, 2) NOT NULL DEFAULT 0,
    MobileNo VARCHAR(50),
    OTP VARCHAR(10),
    IsOTPVerified INT NOT NULL DEFAULT 0,
    IsEmailVerified INT NOT NULL DEFAULT 0,
    ProfilePic VARCHAR(500),
    Address VARCHAR(500),
    CountryId INT NULL,
    StateId INT NULL,
    CityId INT NULL,
    PANNoName VARCHAR(200),
    PANNoStateId BIGINT NULL,
    PANNo VARCHAR(50),
    PancardImage VARCHAR(500),
    IsKYCVerified INT NOT NULL DEFAULT 0,
    IsActive INT NOT NULL DEFAULT 1,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    EndDate DATETIME NULL,
    OnlineStatus INT NOT NULL DEFAULT 0,
    FriendsRights INT NOT NULL DEFAULT 0,
    PairsRights INT NOT NULL DEFAULT 0,
    StasticsRights INT NOT NULL DEFAULT 0,
    MusicSettings INT NOT NULL DEFAULT 0,
    MicrophoneSettings INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS tblUserEducation (
    UserEducationId INT AUTO_INCREMENT PRIMARY KEY,
    UserId INT NOT NULL,
    CollegeName VARCHAR(300),
    Degree VARCHAR(300),
    StartYear VARCHAR(20),
    EndYear VARCHAR(20)
);

CREATE TABLE IF NOT EXISTS tblUserExperience (
    UserExperienceId INT AUTO_INCREMENT PRIMARY KEY,
    UserId INT NOT NULL,
    CompanyName VARCHAR(300),
    Location VARCHAR(300),
    Position VARCHAR(300),
    StartYear VARCHAR(20),
    EndYear VARCHAR(20),
    IsCurrent INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS tblEmailSchedule (
    EmailScheduleId INT AUTO_INCREMENT PRIMARY KEY,
    EmailId VARCHAR(200),
    EmailSubject VARCHAR(500),
    EmailMessage TEXT,
    EmailStatus INT NOT NULL DEFAULT 0,
    EmailSentOn DATETIME NULL,
    ScheduleDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS tblDeposit (
    DepositId INT AUTO_INCREMENT PRIMARY KEY,
    UserId INT NOT NULL,
    CashAmount DECIMAL(18, 2) NOT NULL,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- One link per friend request, from the sender (UserId) to the receiver (UserFriendId);
-- RequestStatus 2 = waiting, 1 = accepted.
CREATE TABLE IF NOT EXISTS tblUserFriend (
    UserFriendMapId INT AUTO_INCREMENT PRIMARY KEY,
    UserId INT NOT NULL,
    UserFriendId INT NOT NULL,
    RequestStatus INT NOT NULL DEFAULT 2,
    UserRequestStatus INT NOT NULL DEFAULT 0,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- A pair of two users; RequestStatus 2 = waiting, 1 = accepted.
CREATE TABLE IF NOT EXISTS tblUserPair (
    UserPairId INT AUTO_INCREMENT PRIMARY KEY,
    PairName VARCHAR(200),
    RequestStatus INT NOT NULL DEFAULT 2,
    CreatedBy INT NOT NULL DEFAULT 0,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS tblUser_Pair_User (
    UserPairUserId INT AUTO_INCREMENT PRIMARY KEY,
    UserPairId INT NOT NULL,
    UserId INT NOT NULL
);

CREATE TABLE IF NOT EXISTS tblUserProof (
    UserProofId INT AUTO_INCREMENT PRIMARY KEY,
    UserId INT NOT NULL,
    ProofId INT NOT NULL,
    FrontImage VARCHAR(500),
    BackImage VARCHAR(500),
    Status INT NOT NULL DEFAULT 0,
    UNIQUE KEY UserProof (UserId, ProofId)
);

CREATE TABLE IF NOT EXISTS tblQuizType (
    QuizTypeId INT AUTO_INCREMENT PRIMARY KEY,
    Category INT NOT NULL,
    QuizTypeName VARCHAR(200),
    QuizPrice DECIMAL(18, 2) NOT NULL DEFAULT 0,
    QuizWinningPrice DECIMAL(18, 2) NOT NULL DEFAULT 0,
    IntervalSecond INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS tblPackage (
    PackageId INT AUTO_INCREMENT PRIMARY KEY,
    PackageName VARCHAR(200),
    Price DECIMAL(18, 2) NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS tblMegaQuiz (
    MegaQuizId INT AUTO_INCREMENT PRIMARY KEY,
    MegaQuizName VARCHAR(200),
    Category INT NOT NULL,
    QuizType INT NOT NULL,
    StartDate DATE,
    StartTime VARCHAR(20),
    Rules TEXT,
    WinningAmount DECIMAL(18, 2) NOT NULL DEFAULT 0,
    TotalWinner INT NOT NULL DEFAULT 0,
    EntryFee DECIMAL(18, 2) NOT NULL DEFAULT 0,
    IsActive INT NOT NULL DEFAULT 1,
    IsCompleted INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS tblMegaQuizWinner (
    MegaQuizWinnerId INT AUTO_INCREMENT PRIMARY KEY,
    MegaQuizId INT NOT NULL,
    WinnerPriceId INT NOT NULL DEFAULT 0,
    WinnerPrice DECIMAL(18, 2) NOT NULL DEFAULT 0
);

-- Accepted friendships, once from each side.
CREATE OR REPLACE VIEW vwAcceptedFriend AS
SELECT f.UserId, f.UserFriendId AS FriendId FROM tblUserFriend f WHERE f.RequestStatus = 1
UNION ALL
SELECT f.UserFriendId, f.UserId FROM tblUserFriend f WHERE f.RequestStatus = 1;

-- The user row that every user procedure returns (39 columns).
CREATE OR REPLACE VIEW vwUser AS
SELECT u.UserId, u.UserName, u.EmailId, u.Password, u.BirthDate, u.Gender, u.UserType, u.AcTokenId,
    u.RegisteredBy, u.ReferralCode, u.ReferralUserId, u.IsCredited, u.WalletAmount, u.CreditAmount,
    u.MobileNo, u.OTP, u.IsOTPVerified, u.IsEmailVerified, u.ProfilePic, u.Address,
    co.CountryName AS `Country Name`, st.StateName AS `State Name`, ci.CityName AS `City Name`,
    u.PANNoName, ps.StateName AS `PANNoState Name`, u.PANNo, u.PancardImage AS PANCardImage,
    u.IsKYCVerified, u.IsActive, u.CreatedOn, u.EndDate, u.OnlineStatus,
    (SELECT COUNT(*) FROM vwAcceptedFriend a WHERE a.UserId = u.UserId) AS FriendCount,
    (SELECT COUNT(*) FROM tblUser_Pair_User pu JOIN tblUserPair p ON p.UserPairId = pu.UserPairId
        WHERE pu.UserId = u.UserId AND p.RequestStatus = 1) AS PairCount,
    u.FriendsRights, u.PairsRights, u.StasticsRights, u.MusicSettings, u.MicrophoneSettings
FROM tblUser u
LEFT JOIN tblCountry co ON co.CountryId = u.CountryId
LEFT JOIN tblState st ON st.StateId = u.StateId
LEFT JOIN tblCity ci ON ci.CityId = u.CityId
LEFT JOIN tblState ps ON ps.StateId = u.PANNoStateId;

-- The two settings rows the code reads.
INSERT IGNORE INTO tblAppConfiguration (AppConfigurationId, DailyFriendRequest) VALUES (1, 10);
INSERT IGNORE INTO tblEmailTemplate (EmailTemplateId, EmailTemplateType, EmailTemplate)
VALUES (1, 2, '<p>Please verify your e-mail address: <a href="@@verifylink@@">@@verifylink@@</a></p>');
