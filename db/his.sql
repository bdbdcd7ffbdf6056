-- HIS database (MariaDB): the tables and columns that SharedClass reads and writes through the His* methods of SharedConnectData, with the reference rows the program needs.
CREATE TABLE clinic (
  clinic VARCHAR(255),
  name VARCHAR(255),
  PRIMARY KEY (clinic)
);
CREATE TABLE clinic_visit (
  clinic VARCHAR(255),
  hn VARCHAR(255),
  vn VARCHAR(255)
);
CREATE TABLE clinicmember (
  clinic VARCHAR(255),
  hn VARCHAR(255)
);
CREATE TABLE data_synchronize (
  cid VARCHAR(255),
  vn VARCHAR(255),
  vstdate DATE
);
CREATE TABLE doctor (
  code VARCHAR(255),
  cid VARCHAR(255),
  clinic VARCHAR(255),
  name VARCHAR(255),
  position_id VARCHAR(255),
  spclty VARCHAR(255),
  PRIMARY KEY (code)
);
CREATE TABLE doctor_order_print (
  depcode VARCHAR(255),
  order_time TIME,
  vn VARCHAR(255)
);
CREATE TABLE doctor_order_print_head (
  order_time TIME,
  vn VARCHAR(255)
);
CREATE TABLE drugitems (
  icode VARCHAR(255),
  drugusage VARCHAR(255),
  name VARCHAR(255),
  PRIMARY KEY (icode)
);
CREATE TABLE drugusage (
  drugusage VARCHAR(255),
  code VARCHAR(255),
  ename1 VARCHAR(255),
  ename2 VARCHAR(255),
  ename3 VARCHAR(255),
  name1 VARCHAR(255),
  name2 VARCHAR(255),
  name3 VARCHAR(255),
  shortlist VARCHAR(255),
  PRIMARY KEY (drugusage)
);
CREATE TABLE er_emergency_level (
  er_emergency_level_id VARCHAR(255),
  er_emergency_level_name VARCHAR(255),
  PRIMARY KEY (er_emergency_level_id)
);
CREATE TABLE er_emergency_type (
  er_emergency_type VARCHAR(255),
  name VARCHAR(255),
  PRIMARY KEY (er_emergency_type)
);
CREATE TABLE er_regist (
  vn VARCHAR(255),
  er_emergency_level_id VARCHAR(255),
  er_emergency_type VARCHAR(255),
  PRIMARY KEY (vn)
);
CREATE TABLE hn_insert (
  hn VARCHAR(255)
);
CREATE TABLE hn_lock (
  hn VARCHAR(255),
  lock_computer VARCHAR(255),
  lock_date_time DATETIME,
  PRIMARY KEY (hn)
);
CREATE TABLE holiday (
  holiday_date DATE,
  PRIMARY KEY (holiday_date)
);
CREATE TABLE hospcode (
  hospcode VARCHAR(255),
  chwpart VARCHAR(255),
  hosptype VARCHAR(255),
  name VARCHAR(255),
  PRIMARY KEY (hospcode)
);
CREATE TABLE icd101 (
  code VARCHAR(255),
  name VARCHAR(255),
  tname VARCHAR(255),
  PRIMARY KEY (code)
);
CREATE TABLE inc_opd_stat (
  hn VARCHAR(255),
  pttype VARCHAR(255),
  vn VARCHAR(255),
  vstdate DATE
);
CREATE TABLE incoth (
  vn VARCHAR(255),
  hn VARCHAR(255),
  income VARCHAR(255),
  paidst VARCHAR(255),
  pttype VARCHAR(255),
  rcptamt DECIMAL(12,2),
  vstdate DATE,
  vsttime TIME,
  PRIMARY KEY (vn, income, paidst)
);
CREATE TABLE ipt (
  an VARCHAR(255),
  ward VARCHAR(255),
  PRIMARY KEY (an)
);
CREATE TABLE kskdepartment (
  depcode VARCHAR(255),
  department VARCHAR(255),
  spclty VARCHAR(255),
  PRIMARY KEY (depcode)
);
CREATE TABLE ksklog (
  computer VARCHAR(255),
  hn VARCHAR(255),
  log_datetime DATETIME,
  staff VARCHAR(255),
  vn VARCHAR(255)
);
CREATE TABLE ktb_edc_transaction (
  transaction_date DATETIME,
  vn VARCHAR(255)
);
CREATE TABLE lab_app_head (
  lab_app_order_number INT AUTO_INCREMENT,
  confirm_order VARCHAR(255),
  confirm_report VARCHAR(255),
  confirm_specimen VARCHAR(255),
  department VARCHAR(255),
  doctor_code VARCHAR(255),
  form_name VARCHAR(255),
  hn VARCHAR(255),
  lab_head_remark VARCHAR(255),
  lab_items_group_code INT,
  nextdate DATE,
  oapp_id INT,
  order_date DATE,
  report_date DATE,
  report_time TIME,
  reporter_name VARCHAR(255),
  sub_group_list VARCHAR(255),
  PRIMARY KEY (lab_app_order_number)
);
CREATE TABLE lab_app_order (
  confirm VARCHAR(255),
  lab_app_order_number INT,
  lab_items_code INT,
  lab_items_sub_group_code INT,
  lab_order_remark VARCHAR(255),
  lab_order_result VARCHAR(255),
  specimen_code INT,
  staff VARCHAR(255)
);
CREATE TABLE lab_app_order_service (
  department VARCHAR(255),
  icode VARCHAR(255),
  lab_app_order_number INT,
  lab_code INT,
  lab_name VARCHAR(255),
  lab_order_type VARCHAR(255),
  price DECIMAL(12,2)
);
CREATE TABLE lab_head (
  lab_order_number INT,
  anonymous_request VARCHAR(255),
  batch_number VARCHAR(255),
  clinic VARCHAR(255),
  confirm_charge_money VARCHAR(255),
  confirm_report VARCHAR(255),
  confirm_specimen VARCHAR(255),
  department VARCHAR(255),
  doctor_code VARCHAR(255),
  finance_lab_confirm VARCHAR(255),
  form_name VARCHAR(255),
  hn VARCHAR(255),
  lab_head_remark VARCHAR(255),
  lab_items_group_code INT,
  lab_perform_status_id VARCHAR(255),
  lab_priority_id VARCHAR(255),
  lab_room_id VARCHAR(255),
  notify_depcode VARCHAR(255),
  order_computer_name VARCHAR(255),
  order_date DATE,
  order_department VARCHAR(255),
  order_time TIME,
  report_date DATE,
  report_time TIME,
  reporter_name VARCHAR(255),
  spclty VARCHAR(255),
  sub_group_list VARCHAR(255),
  vn VARCHAR(255),
  PRIMARY KEY (lab_order_number)
);
CREATE TABLE lab_items (
  lab_items_code INT,
  icode VARCHAR(255),
  lab_items_name VARCHAR(255),
  lab_items_normal_value VARCHAR(255),
  lab_items_unit VARCHAR(255),
  PRIMARY KEY (lab_items_code)
);
CREATE TABLE lab_order (
  lab_order_number INT,
  confirm VARCHAR(255),
  lab_items_code INT,
  lab_items_name_ref VARCHAR(255),
  lab_items_normal_value_ref VARCHAR(255),
  lab_items_sub_group_code INT,
  lab_order_remark VARCHAR(255),
  lab_order_result VARCHAR(255),
  order_type VARCHAR(255),
  specimen_code INT,
  staff VARCHAR(255)
);
CREATE TABLE lab_order_service (
  lab_order_service_id INT,
  department VARCHAR(255),
  icode VARCHAR(255),
  lab_code INT,
  lab_name VARCHAR(255),
  lab_order_number INT,
  lab_order_type VARCHAR(255),
  opi_guid VARCHAR(255),
  price DECIMAL(12,2),
  vn VARCHAR(255),
  PRIMARY KEY (lab_order_service_id)
);
CREATE TABLE lab_status (
  vn VARCHAR(255),
  hos_guid VARCHAR(255),
  lab_count INT,
  report_count INT,
  PRIMARY KEY (vn)
);
CREATE TABLE marrystatus (
  code VARCHAR(255),
  name VARCHAR(255),
  PRIMARY KEY (code)
);
CREATE TABLE mivolio_track_ovst (
  date DATE,
  pt_priority INT,
  queue_type VARCHAR(255),
  room_code VARCHAR(255),
  time TIME,
  update_queue_his INT,
  vn VARCHAR(255)
);
CREATE TABLE nationality (
  nationality VARCHAR(255),
  name VARCHAR(255),
  PRIMARY KEY (nationality)
);
CREATE TABLE nhso_confirm_privilege (
  nhso_seq BIGINT,
  nhso_cancel_datetime DATETIME,
  nhso_cancel_response TEXT,
  nhso_cancel_staff VARCHAR(255),
  PRIMARY KEY (nhso_seq)
);
CREATE TABLE nhso_token (
  cid VARCHAR(255),
  token VARCHAR(255),
  update_datetime DATETIME
);
CREATE TABLE nondrugitems (
  icode VARCHAR(255),
  income VARCHAR(255),
  paidst VARCHAR(255),
  price DECIMAL(12,2),
  price2 DECIMAL(12,2),
  price3 DECIMAL(12,2),
  PRIMARY KEY (icode)
);
CREATE TABLE oapp (
  oapp_id INT AUTO_INCREMENT,
  app_cause VARCHAR(255),
  app_user VARCHAR(255),
  clinic VARCHAR(255),
  contact_point VARCHAR(255),
  departmentname VARCHAR(255),
  depcode VARCHAR(255),
  doctor VARCHAR(255),
  hn VARCHAR(255),
  next_pttype VARCHAR(255),
  nextdate DATE,
  nexttime TIME,
  nexttime_end TIME,
  note1 VARCHAR(255),
  note2 VARCHAR(255),
  patient_visit VARCHAR(255),
  q_doctor VARCHAR(255),
  q_no VARCHAR(255),
  spclty VARCHAR(255),
  visit_vn VARCHAR(255),
  vn VARCHAR(255),
  PRIMARY KEY (oapp_id)
);
CREATE TABLE oapp_xray (
  oapp_xray_id INT AUTO_INCREMENT,
  confirm_request VARCHAR(255),
  oapp_id INT,
  order_xn INT,
  xray_items_code VARCHAR(255),
  xray_pt_status VARCHAR(255),
  xray_room_id VARCHAR(255),
  xray_side VARCHAR(255),
  xray_type VARCHAR(255),
  PRIMARY KEY (oapp_xray_id)
);
CREATE TABLE occupation (
  occupation VARCHAR(255),
  name VARCHAR(255),
  PRIMARY KEY (occupation)
);
CREATE TABLE officer (
  officer_cid VARCHAR(255),
  officer_doctor_code VARCHAR(255)
);
CREATE TABLE onlineuser (
  cid VARCHAR(255),
  kskloginname VARCHAR(255),
  servername VARCHAR(255)
);
CREATE TABLE opd_allergy (
  agent VARCHAR(255),
  hn VARCHAR(255),
  report_date DATE,
  symptom VARCHAR(255)
);
CREATE TABLE opd_ill_history (
  cc_persist_disease TEXT,
  hn VARCHAR(255)
);
CREATE TABLE opd_regist_sendlist (
  opd_regist_sendlist_id INT,
  send_datetime DATETIME,
  send_from_depcode VARCHAR(255),
  send_to_depcode VARCHAR(255),
  send_to_spclty VARCHAR(255),
  staff VARCHAR(255),
  vn VARCHAR(255),
  PRIMARY KEY (opd_regist_sendlist_id)
);
CREATE TABLE opdconfig (
  hn_style VARCHAR(255),
  hospitalcode VARCHAR(255),
  hospitalname VARCHAR(255)
);
CREATE TABLE opdrent (
  rent_id INT,
  checkin VARCHAR(255),
  comment VARCHAR(255),
  hn VARCHAR(255),
  link_vn VARCHAR(255),
  rent_date DATE,
  rent_depcode VARCHAR(255),
  rent_time TIME,
  rent_user VARCHAR(255),
  PRIMARY KEY (rent_id)
);
CREATE TABLE opdscreen (
  bmi VARCHAR(255),
  bpd VARCHAR(255),
  bps VARCHAR(255),
  bw VARCHAR(255),
  cc TEXT,
  height VARCHAR(255),
  hn VARCHAR(255),
  hos_guid VARCHAR(255),
  pulse VARCHAR(255),
  rr VARCHAR(255),
  temperature VARCHAR(255),
  vn VARCHAR(255),
  vstdate DATE,
  vsttime TIME,
  waist VARCHAR(255),
  walk_id VARCHAR(255)
);
CREATE TABLE opduser (
  cid VARCHAR(255),
  doctorcode VARCHAR(255),
  loginname VARCHAR(255),
  name VARCHAR(255),
  passweb VARCHAR(255)
);
CREATE TABLE opitemrece (
  an VARCHAR(255),
  cost VARCHAR(255),
  dep_code VARCHAR(255),
  discount VARCHAR(255),
  doctor VARCHAR(255),
  doctor_lock VARCHAR(255),
  drugusage VARCHAR(255),
  finance_number VARCHAR(255),
  hcode VARCHAR(255),
  hn VARCHAR(255),
  hos_guid VARCHAR(255),
  icode VARCHAR(255),
  idr VARCHAR(255),
  income VARCHAR(255),
  iperday VARCHAR(255),
  iperdose VARCHAR(255),
  item_no VARCHAR(255),
  item_type VARCHAR(255),
  last_modified VARCHAR(255),
  node_id VARCHAR(255),
  order_no VARCHAR(255),
  paidst VARCHAR(255),
  print VARCHAR(255),
  pttype VARCHAR(255),
  qty INT,
  recetime VARCHAR(255),
  remain VARCHAR(255),
  rxdate DATE,
  rxtime TIME,
  sp_use VARCHAR(255),
  staff VARCHAR(255),
  stock_department_id VARCHAR(255),
  sub_type VARCHAR(255),
  sum_price DECIMAL(12,2),
  unitprice DECIMAL(12,2),
  use_right VARCHAR(255),
  vn VARCHAR(255),
  vstdate DATE,
  vsttime TIME
);
CREATE TABLE opitemrece_summary (
  department VARCHAR(255),
  hos_guid VARCHAR(255),
  hos_guid_ext VARCHAR(255),
  icode VARCHAR(255),
  income VARCHAR(255),
  opitemrece_did VARCHAR(255),
  opitemrece_id INT,
  qty INT,
  rxdate DATE,
  sum_price DECIMAL(12,2),
  vn VARCHAR(255)
);
CREATE TABLE ovst (
  vn VARCHAR(255),
  an VARCHAR(255),
  cur_dep VARCHAR(255),
  cur_dep_busy VARCHAR(255),
  cur_dep_time TIME,
  has_insurance VARCHAR(255),
  hcode VARCHAR(255),
  hn VARCHAR(255),
  hos_guid VARCHAR(255),
  hospmain VARCHAR(255),
  hospsub VARCHAR(255),
  last_dep VARCHAR(255),
  main_dep VARCHAR(255),
  main_dep_queue INT,
  node_id VARCHAR(255),
  oqueue INT,
  ovst_key VARCHAR(255),
  ovstist VARCHAR(255),
  ovstost VARCHAR(255),
  pt_priority INT,
  pt_subtype VARCHAR(255),
  pttype VARCHAR(255),
  pttypeno VARCHAR(255),
  q_no VARCHAR(255),
  q_oapp_doctor VARCHAR(255),
  rx_queue VARCHAR(255),
  spclty VARCHAR(255),
  staff VARCHAR(255),
  visit_type VARCHAR(255),
  vstdate DATE,
  vsttime TIME,
  waiting VARCHAR(255),
  PRIMARY KEY (vn)
);
CREATE TABLE ovst_finance (
  check_pttype VARCHAR(255),
  department_type VARCHAR(255),
  finance_status INT,
  vn VARCHAR(255)
);
CREATE TABLE ovst_seq (
  hospital_department_id VARCHAR(255),
  hospmain_list_text VARCHAR(255),
  last_check_datetime DATETIME,
  nhso_seq_id VARCHAR(255),
  pcu_person_id VARCHAR(255),
  promote_visit VARCHAR(255),
  pttype_check VARCHAR(255),
  pttype_check_datetime DATETIME,
  pttype_check_staff VARCHAR(255),
  pttype_check_status_id VARCHAR(255),
  pttype_list_text VARCHAR(255),
  register_computer VARCHAR(255),
  register_depcode VARCHAR(255),
  seq_id INT,
  update_datetime DATETIME,
  vn VARCHAR(255)
);
CREATE TABLE ovst_service_time (
  ovst_service_time_id INT,
  computer_name VARCHAR(255),
  depcode VARCHAR(255),
  doctor VARCHAR(255),
  ovst_service_time_type_code VARCHAR(255),
  service_begin_datetime DATETIME,
  service_date DATE,
  service_end_datetime DATETIME,
  service_time_second INT,
  staff VARCHAR(255),
  update_datetime DATETIME,
  vn VARCHAR(255),
  PRIMARY KEY (ovst_service_time_id)
);
CREATE TABLE ovst_service_time_uni (
  ovst_service_time_uni_id INT,
  doctor VARCHAR(255),
  finish_datetime DATETIME,
  ovst_service_time_type_code VARCHAR(255),
  start_datetime DATETIME,
  total_second INT,
  total_time TIME,
  vn VARCHAR(255),
  PRIMARY KEY (ovst_service_time_uni_id)
);
CREATE TABLE ovst_vaccine (
  person_vaccine_id VARCHAR(255),
  vn VARCHAR(255)
);
CREATE TABLE ovstdiag (
  diagtype VARCHAR(255),
  doctor VARCHAR(255),
  hn VARCHAR(255),
  icd10 VARCHAR(255),
  vn VARCHAR(255),
  vstdate DATE
);
CREATE TABLE patient (
  hn VARCHAR(150),
  addr_soi VARCHAR(150),
  addressid VARCHAR(150),
  addrpart VARCHAR(150),
  admit VARCHAR(150),
  alias_name VARCHAR(150),
  amppart VARCHAR(150),
  anonymous_person VARCHAR(150),
  birth_order VARCHAR(150),
  birthday DATE,
  birthtime TIME,
  bloodgroup_rh VARCHAR(150),
  bloodgrp VARCHAR(150),
  card_destroy_date VARCHAR(150),
  chwpart VARCHAR(150),
  cid VARCHAR(150),
  citizenship VARCHAR(150),
  clinic VARCHAR(150),
  country VARCHAR(150),
  couple_cid VARCHAR(150),
  death VARCHAR(150),
  death_code504 VARCHAR(150),
  death_diag VARCHAR(150),
  deathday VARCHAR(150),
  destroyed VARCHAR(150),
  drugallergy VARCHAR(150),
  ec_fname VARCHAR(150),
  ec_lname VARCHAR(150),
  ec_relation_type_id VARCHAR(150),
  educate VARCHAR(150),
  email VARCHAR(150),
  family_status VARCHAR(150),
  familyno VARCHAR(150),
  father_cid VARCHAR(150),
  father_hn VARCHAR(150),
  fatherlname VARCHAR(150),
  fathername VARCHAR(150),
  firstday DATE,
  fname VARCHAR(150),
  fname_soundex VARCHAR(150),
  g6pd VARCHAR(150),
  gov_chronic_id VARCHAR(150),
  hcode VARCHAR(150),
  height VARCHAR(150),
  hid VARCHAR(150),
  hn_int VARCHAR(150),
  hometel VARCHAR(150),
  hos_guid VARCHAR(150),
  hospital_department_id VARCHAR(150),
  in_cups VARCHAR(150),
  informaddr TEXT,
  informname VARCHAR(150),
  informrelation VARCHAR(150),
  informtel VARCHAR(150),
  inregion VARCHAR(150),
  is_card_destroy VARCHAR(150),
  labor_type VARCHAR(150),
  lang VARCHAR(150),
  last_update DATETIME,
  last_visit VARCHAR(150),
  legal_action VARCHAR(150),
  lname VARCHAR(150),
  lname_soundex VARCHAR(150),
  marrystatus VARCHAR(150),
  mathername VARCHAR(150),
  membercard_no VARCHAR(150),
  midname VARCHAR(150),
  mobile_phone_number VARCHAR(150),
  moopart VARCHAR(150),
  mother_cid VARCHAR(150),
  mother_hn VARCHAR(150),
  motherlname VARCHAR(150),
  nationality VARCHAR(150),
  node_id VARCHAR(150),
  number_of_relatives VARCHAR(150),
  occupation VARCHAR(150),
  old_addr VARCHAR(150),
  oldcode VARCHAR(150),
  opdlocation VARCHAR(150),
  passport_no VARCHAR(150),
  patient_color_id VARCHAR(150),
  patient_type_id VARCHAR(150),
  person_labor_type_id VARCHAR(150),
  person_type VARCHAR(150),
  pname VARCHAR(150),
  po_code VARCHAR(150),
  private_doctor_name VARCHAR(150),
  pttype VARCHAR(150),
  reg_time TIME,
  religion VARCHAR(150),
  road VARCHAR(150),
  sex VARCHAR(150),
  spslname VARCHAR(150),
  spsname VARCHAR(150),
  tmbpart VARCHAR(150),
  truebirthday VARCHAR(150),
  type_area VARCHAR(150),
  vid VARCHAR(150),
  work_addr VARCHAR(150),
  workaddr VARCHAR(150),
  worktel VARCHAR(150),
  PRIMARY KEY (hn)
);
CREATE TABLE patient_image (
  hn VARCHAR(255),
  image LONGBLOB,
  PRIMARY KEY (hn)
);
CREATE TABLE patient_pttype_lock (
  hn VARCHAR(255),
  lock_opdcard VARCHAR(255),
  lock_pttype VARCHAR(255),
  PRIMARY KEY (hn)
);
CREATE TABLE patient_regiment (
  hn VARCHAR(255),
  main_regiment VARCHAR(255),
  officer_id VARCHAR(255),
  regiment_type VARCHAR(255),
  sub_regiment VARCHAR(255)
);
CREATE TABLE patient_stat (
  hn VARCHAR(255),
  last_an VARCHAR(255),
  last_vn VARCHAR(255),
  PRIMARY KEY (hn)
);
CREATE TABLE person (
  person_id INT AUTO_INCREMENT,
  patient_hn VARCHAR(255),
  patient_link VARCHAR(255),
  PRIMARY KEY (person_id)
);
CREATE TABLE person_vaccine (
  person_vaccine_id VARCHAR(255),
  vaccine_name VARCHAR(255),
  PRIMARY KEY (person_vaccine_id)
);
CREATE TABLE provis_pname (
  provis_pname_long_name VARCHAR(255),
  provis_pname_short_name VARCHAR(255)
);
CREATE TABLE pt_priority (
  id INT,
  name VARCHAR(255),
  PRIMARY KEY (id)
);
CREATE TABLE ptcardno (
  cardno VARCHAR(255),
  cardtype VARCHAR(255),
  expiredate DATE,
  hn VARCHAR(255),
  hos_guid VARCHAR(255)
);
CREATE TABLE ptdepart (
  depcode VARCHAR(255),
  hn VARCHAR(255),
  intime TIME,
  outdate DATE,
  outdepcode VARCHAR(255),
  outtime TIME,
  staff VARCHAR(255),
  vn VARCHAR(255)
);
CREATE TABLE pttype (
  pttype VARCHAR(255),
  charge_df_perday VARCHAR(255),
  doctor_fee VARCHAR(255),
  fee_code VARCHAR(255),
  fee_code2 VARCHAR(255),
  fee_code2_paidst VARCHAR(255),
  fee_code_paidst VARCHAR(255),
  hipdata_code VARCHAR(255),
  isuse VARCHAR(255),
  name VARCHAR(255),
  paidst VARCHAR(255),
  pcode VARCHAR(255),
  price_type VARCHAR(255),
  PRIMARY KEY (pttype)
);
CREATE TABLE pttype_service_charge (
  pttype_service_charge_id INT AUTO_INCREMENT,
  icode VARCHAR(255),
  income VARCHAR(255),
  paidst VARCHAR(255),
  price DECIMAL(12,2),
  pttype VARCHAR(255),
  visit_type VARCHAR(255),
  PRIMARY KEY (pttype_service_charge_id)
);
CREATE TABLE pttypehistory (
  begindate DATE,
  expiredate DATE,
  hn VARCHAR(255),
  hospmain VARCHAR(255),
  hospsub VARCHAR(255),
  pttype VARCHAR(255),
  pttypeno VARCHAR(255)
);
CREATE TABLE pttypeno (
  begindate DATE,
  expiredate DATE,
  hn VARCHAR(255),
  hos_guid VARCHAR(255),
  hospmain VARCHAR(255),
  hospsub VARCHAR(255),
  pttype VARCHAR(255),
  pttypeno VARCHAR(255)
);
CREATE TABLE rcpt_debt (
  debt_date DATETIME,
  sss_approval_code VARCHAR(255),
  vn VARCHAR(255)
);
CREATE TABLE referin (
  expire_date DATE,
  has_expire_date VARCHAR(255),
  hn VARCHAR(255),
  refer_date DATE,
  vn VARCHAR(255)
);
CREATE TABLE religion (
  religion VARCHAR(255),
  name VARCHAR(255),
  PRIMARY KEY (religion)
);
CREATE TABLE replicate_log (
  client VARCHAR(255),
  event_time DATETIME,
  `sql` TEXT
);
CREATE TABLE rx_operator (
  rx_operator_id INT AUTO_INCREMENT,
  call_pay VARCHAR(255),
  login VARCHAR(255),
  pay VARCHAR(255),
  vn VARCHAR(255),
  PRIMARY KEY (rx_operator_id)
);
CREATE TABLE serial (
  name VARCHAR(255),
  serial_no INT,
  PRIMARY KEY (name)
);
CREATE TABLE service_time (
  hn VARCHAR(255),
  hos_guid VARCHAR(255),
  last_send_time DATETIME,
  service20 TIME,
  service20_dep VARCHAR(255),
  service3 TIME,
  service3_dep VARCHAR(255),
  staff VARCHAR(255),
  vn VARCHAR(255),
  vstdate DATE,
  vsttime TIME
);
CREATE TABLE sex (
  code VARCHAR(255),
  name VARCHAR(255),
  PRIMARY KEY (code)
);
CREATE TABLE spclty (
  spclty VARCHAR(255),
  name VARCHAR(255),
  spname VARCHAR(255),
  PRIMARY KEY (spclty)
);
CREATE TABLE sys_var (
  sys_name VARCHAR(255),
  sys_value VARCHAR(255),
  PRIMARY KEY (sys_name)
);
CREATE TABLE tb_nhso_token (
  log_datetime DATETIME,
  smctoken VARCHAR(255),
  token_status VARCHAR(255),
  user_id VARCHAR(255)
);
CREATE TABLE thaiaddress (
  addressid VARCHAR(255),
  amppart VARCHAR(255),
  chwpart VARCHAR(255),
  codetype VARCHAR(255),
  full_name VARCHAR(255),
  name VARCHAR(255),
  tmbpart VARCHAR(255)
);
CREATE TABLE visit_name (
  hn VARCHAR(255),
  patient_name VARCHAR(255),
  vn VARCHAR(255)
);
CREATE TABLE visit_pttype (
  auth_code VARCHAR(255),
  auth_datetime DATETIME,
  begin_date DATE,
  claim_code VARCHAR(255),
  confirm_and_locked VARCHAR(255),
  contract_id VARCHAR(255),
  expire_date DATE,
  hospmain VARCHAR(255),
  hospsub VARCHAR(255),
  project_code VARCHAR(255),
  pttype VARCHAR(255),
  pttype_note VARCHAR(255),
  pttype_number VARCHAR(255),
  pttypeno VARCHAR(255),
  vn VARCHAR(255)
);
CREATE TABLE visit_queue (
  id INT AUTO_INCREMENT,
  hn VARCHAR(255),
  queue_no VARCHAR(255),
  vn VARCHAR(255),
  PRIMARY KEY (id)
);
CREATE TABLE visit_type (
  visit_type VARCHAR(255),
  time_range_begin TIME,
  time_range_end TIME,
  PRIMARY KEY (visit_type)
);
CREATE TABLE vn_insert (
  vn VARCHAR(255),
  clinic_list VARCHAR(255),
  PRIMARY KEY (vn)
);
CREATE TABLE vn_lock (
  vn VARCHAR(255),
  lock_computer VARCHAR(255),
  lock_date_time DATETIME,
  PRIMARY KEY (vn)
);
CREATE TABLE vn_stat (
  vn VARCHAR(255),
  hcode VARCHAR(255),
  hn VARCHAR(255),
  hospmain VARCHAR(255),
  hospsub VARCHAR(255),
  paid_money DECIMAL(12,2) NOT NULL DEFAULT 0,
  pttype VARCHAR(255),
  pttype_begin DATE,
  pttype_expire DATE,
  pttype_in_province VARCHAR(255),
  pttypeno VARCHAR(255),
  rcpt_money DECIMAL(12,2) NOT NULL DEFAULT 0,
  spclty VARCHAR(255),
  vstdate DATE,
  PRIMARY KEY (vn)
);
CREATE TABLE vn_stat_signature (
  vn VARCHAR(255),
  lab_head_signature TEXT,
  opdscreen_signature TEXT,
  opitemrece_signature TEXT,
  ovst_signature TEXT,
  PRIMARY KEY (vn)
);
CREATE TABLE ward (
  ward VARCHAR(255),
  name VARCHAR(255),
  PRIMARY KEY (ward)
);
CREATE TABLE xray_head (
  xn INT,
  confirm VARCHAR(255),
  department VARCHAR(255),
  doctor VARCHAR(255),
  hn VARCHAR(255),
  order_date DATE,
  order_department VARCHAR(255),
  order_time TIME,
  spclty VARCHAR(255),
  staff VARCHAR(255),
  vn VARCHAR(255),
  xray_items_code VARCHAR(255),
  xray_pt_status VARCHAR(255),
  xray_room_id VARCHAR(255),
  xray_side VARCHAR(255),
  xray_type VARCHAR(255),
  PRIMARY KEY (xn)
);
CREATE TABLE xray_items (
  xray_items_code VARCHAR(255),
  icode VARCHAR(255),
  service_price DECIMAL(12,2),
  xray_items_name VARCHAR(255),
  PRIMARY KEY (xray_items_code)
);

DELIMITER //
CREATE FUNCTION GET_SERIALNUMBER(serial_name VARCHAR(255)) RETURNS INT
MODIFIES SQL DATA
BEGIN
  DECLARE n INT;
  INSERT INTO serial(name, serial_no) VALUES(serial_name, 1) ON DUPLICATE KEY UPDATE serial_no = serial_no + 1;
  SELECT serial_no INTO n FROM serial WHERE name = serial_name;
  RETURN n;
END//
DELIMITER ;

INSERT INTO opdconfig(hospitalcode, hospitalname, hn_style) VALUES('00000', 'โรงพยาบาลทดสอบ', '1');
INSERT INTO hospcode(hospcode, name, hosptype, chwpart) VALUES('00000', 'โรงพยาบาลทดสอบ', NULL, '10');
INSERT INTO sys_var(sys_name, sys_value) VALUES('hn_digit', '7'), ('auto_service_time_holiday', 'N'), ('doctor_fee_icode1', ''), ('doctor_fee_icode2', '');
INSERT INTO visit_type(visit_type, time_range_begin, time_range_end) VALUES('I', '08:00:00', '16:00:00'), ('O', '16:00:01', '23:59:59');
INSERT INTO pt_priority(id, name) VALUES(0, 'ปกติ'), (1, 'ด่วน'), (2, 'ด่วนมาก');
INSERT INTO sex(code, name) VALUES('1', 'ชาย'), ('2', 'หญิง');
INSERT INTO er_emergency_type(er_emergency_type, name) VALUES('1', 'วิกฤต'), ('2', 'ฉุกเฉิน'), ('3', 'เร่งด่วน'), ('4', 'ไม่เร่งด่วน'), ('5', 'ทั่วไป');
INSERT INTO er_emergency_level(er_emergency_level_id, er_emergency_level_name) VALUES('1', 'ระดับ 1'), ('2', 'ระดับ 2'), ('3', 'ระดับ 3'), ('4', 'ระดับ 4'), ('5', 'ระดับ 5');
